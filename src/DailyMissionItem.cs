using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of today's daily missions (index into DailyMissionManager's list) with "Desc",
/// "progressText" and "GetText" Texts. Pressing it claims a finished mission's reward.
/// </summary>
public class DailyMissionItem : MonoBehaviour
{
    public int index;

    // Drawn each time the daily tab shows it.
    void OnEnable()
    {
        UpdateUI();
    }

    public void UpdateUI()
    {
        DailyMissionManager.DailyMissionInfo info = DailyMissionManager.Instance.GetDailyMissionInfo();
        if (index >= info.dailyMission.Length)
        {
            gameObject.SetActive(false);
            return;
        }
        DailyMission mission = info.dailyMission[index];
        int progress = info.IsClaimed(index) ? mission.condition : Mathf.Min(info.count[index], mission.condition);
        transform.FindChild("Desc").GetComponent<Text>().text = mission.GetDescription();
        transform.FindChild("progressText").GetComponent<Text>().text = progress + "/" + mission.condition;
        string state = "achievement_unfinished";
        if (info.IsClaimed(index))
        {
            state = "achievement_got";
        }
        else if (progress >= mission.condition)
        {
            state = "achievement_get";
        }
        transform.FindChild("GetText").GetComponent<Text>().text = LocalizationManager.dictionary[state];
    }

    /// <summary>
    /// Button of the item.
    /// </summary>
    public void OnPressed()
    {
        if (DailyMissionManager.Instance.ClaimReward(index))
        {
            UpdateUI();
            PanelAchievements.instance.UpdateUI();
            if (HeaderConfigScript.Instance != null)
            {
                HeaderConfigScript.Instance.UpdateUI();
            }
        }
    }
}
