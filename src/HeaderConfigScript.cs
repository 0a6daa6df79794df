/*
 * Keeps the latest header in a static instance and sets the visibility of the achievements red
 * dot. Start sets it once, and other code calls UpdateUI to refresh it. The check looks at the
 * login reward, then each configured achievement, then each daily mission slot, and stops at the
 * first claimable one.
 */
using UnityEngine;

/// <summary>
/// Header buttons; the red dot on the achievements button shows while a login, daily or
/// achievement reward can be claimed.
/// </summary>
public class HeaderConfigScript : MonoBehaviour
{
    private static HeaderConfigScript _instance;
    public static HeaderConfigScript Instance
    {
        get
        {
            return _instance;
        }
    }

    private GameObject notify;

    void Awake()
    {
        _instance = this;
        notify = transform.FindChild("Achievement/Notify").gameObject;
    }

    void Start()
    {
        UpdateUI();
    }

    public void UpdateUI()
    {
        notify.SetActive(HasRewardToClaim());
    }

    private bool HasRewardToClaim()
    {
        if (AchievementItem.CanGetLoginReward())
        {
            return true;
        }
        foreach (string key in AchievementManager.Instance.dictConfig.Keys)
        {
            if (AchievementManager.Instance.GetAchievementStatus(key, AchievementManager.Instance.dictConfig[key].condition) == AchievementManager.AchieveStatus.Finished)
            {
                return true;
            }
        }
        // Daily slots are indexed up to the length of the mission info's count array, with one
        // CanClaim call per slot.
        for (int i = 0; i < DailyMissionManager.Instance.GetDailyMissionInfo().count.Length; i++)
        {
            if (DailyMissionManager.Instance.CanClaim(i))
            {
                return true;
            }
        }
        return false;
    }
}
