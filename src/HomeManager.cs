using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

/// <summary>
/// Home panel: the best wave of the current cat ("BestWave") and the red dot ("CatBallNotify")
/// shown while some ball can be unlocked or upgraded with the coins and fragments held.
/// </summary>
public class HomeManager : MonoBehaviour
{
    private static HomeManager _instance;
    public static HomeManager Instance
    {
        get
        {
            return _instance;
        }
    }

    private Text bestWaveText;
    private GameObject catBallNotify;

    void Awake()
    {
        _instance = this;
        bestWaveText = transform.FindChild("BestWave").GetComponent<Text>();
        catBallNotify = transform.FindChild("CatBallNotify").gameObject;
    }

    public void RefreshText()
    {
        bestWaveText.text = Game.instance.playerData.stageCleared[Game.instance.playerData.catId].ToString();
        UpdateCatBallIndicators();
        ShowUnlockTutorial();
        // The store rating prompt is offered on the home screen once its conditions hold.
        if (RateScript.instance != null && RateScript.instance.CanShowRatePanel())
        {
            RateScript.instance.ShowPanel();
        }
    }

    public void UpdateCatBallIndicators()
    {
        catBallNotify.SetActive(CanImproveSomeBall());
    }

    /// <summary>
    /// Reaching wave 4, then 7, opens a new ball; its tutorial is due before home takes input again
    /// (Game.IsHomeInteractive).
    /// </summary>
    private void ShowUnlockTutorial()
    {
        if (TutorialManager.Instance == null)
        {
            return;
        }
        bool[] done = Game.instance.playerData.tutorialDone;
        int highest = Game.instance.GetHighestUnlocked();
        int id = -1;
        if (highest >= 4 && !done[(int)Common.Tutorial.UnlockFirstCat])
        {
            id = (int)Common.Tutorial.UnlockFirstCat;
        }
        else if (highest >= 7 && !done[(int)Common.Tutorial.UnlockSecondCat])
        {
            id = (int)Common.Tutorial.UnlockSecondCat;
        }
        if (id >= 0)
        {
            TutorialManager.Instance.AdjustCanvasInHomeUI();
            TutorialManager.Instance.ShowTutorialWithoutTarget(id);
        }
    }

    private bool CanImproveSomeBall()
    {
        PlayerData data = Game.instance.playerData;
        int coin = Game.instance.getUserCoin();
        for (int id = 0; id < Game.instance.masterBallData.GetLength(0); id++)
        {
            bool owned = data.ball.ContainsKey(id);
            if (owned && data.ball[id].exp >= 5)
            {
                continue;
            }
            // Row 0 is the unlock cost, rows 1..5 the upgrades.
            int row = owned ? data.ball[id].exp + 1 : 0;
            Config.CatballCosts costs = Config.Instance._catballCosts[Game.instance.masterBallData[id, (int)CATBALL_DATA.CATKIND_ID]][row];
            if (coin >= costs.coin && StoreInventory.GetItemBalance(ShopScript.ballFragmentIds[id]) >= costs.fragment)
            {
                return true;
            }
        }
        return false;
    }
}
