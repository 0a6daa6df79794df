using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offer to resume a saved endless run: "Wave" and "Coin" Texts show the saved wave and stage
/// coins. Resume starts the game scene, which restores the run from the temp saves; give up
/// deletes them.
/// </summary>
public class EndlessResumeMenu : MonoBehaviour
{
    private static EndlessResumeMenu _instance;
    public static EndlessResumeMenu instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    public void UpdateUI()
    {
        StageSaveData save = Game.instance.stageSaveData;
        transform.FindChild("Wave").GetComponent<Text>().text = save.waveCnt.ToString();
        transform.FindChild("Coin").GetComponent<Text>().text = save.coin.ToString();
    }

    /// <summary>
    /// Button: go on with the saved run.
    /// </summary>
    public void OnResumePressed()
    {
        Game.instance.ActiveStageId = StageAccessor.ENDLESS_STAGE_ID;
        // A jump level above 1 would start a new run at that wave instead of the saved one.
        Game.instance.jumpLevel[Game.instance.playerData.catId] = 1;
        DeactivePanel();
        SceneManager.Instance.ChangeScene("GameScene");
    }

    /// <summary>
    /// Button: drop the saved run.
    /// </summary>
    public void OnGiveUpPressed()
    {
        Game.instance.SaveOnePlayDataToLog(true, WaveLogData.ResultCode.ForceQuit);
        Game.instance.RemoveTempData();
        DeactivePanel();
    }

    public void ActivePanel()
    {
        gameObject.SetActive(true);
    }

    public void DeactivePanel()
    {
        gameObject.SetActive(false);
    }
}
