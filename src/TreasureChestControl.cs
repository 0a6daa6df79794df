using UnityEngine;
using Soomla.Store;

/// <summary>
/// The two chests drawn on a won result ("Chest1", "Chest2", each an Animator with AwardControl
/// children "Award1".."Award4"). ShowPrize fills the slots from the result's prize tables and
/// grants what the chests hold: the coins and the fragments.
/// </summary>
public class TreasureChestControl : MonoBehaviour
{
    private static TreasureChestControl _instance;
    public static TreasureChestControl Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Prizes that are not vacant, by chest (AwardControl.boxIndex).
    /// </summary>
    public int[] awardCount = new int[2];

    private Animator[] chests = new Animator[2];
    private AwardControl[,] awards = new AwardControl[2, 4];
    private bool waitingForOpen;

    void Awake()
    {
        _instance = this;
        for (int c = 0; c < 2; c++)
        {
            Transform chest = transform.FindChild("Chest" + (c + 1));
            chests[c] = chest.GetComponent<Animator>();
            for (int p = 0; p < 4; p++)
            {
                awards[c, p] = chest.FindChild("Award" + (p + 1)).GetComponent<AwardControl>();
            }
        }
    }

    /// <summary>
    /// chest1Id and chest2Id are the drawn boxes' rows in the prize tables. With showBox the chests
    /// stay closed until OnBoxPressed.
    /// </summary>
    public void ShowPrize(EndlessResultUI.PrizeType[,] types, int[,] fragmentIds, int[,] nums, int chest1Id, int chest2Id, ResultTreasure chest1, ResultTreasure chest2, bool showBox)
    {
        if (types == null)
        {
            return;
        }
        int[] rows = { chest1Id, chest2Id };
        ResultTreasure[] boxes = { chest1, chest2 };
        int coins = 0;
        for (int c = 0; c < 2; c++)
        {
            awardCount[c] = 0;
            chests[c].gameObject.SetActive(true);
            for (int p = 0; p < 4; p++)
            {
                int row = rows[c];
                PrizeType type = ToAwardPrize(types[row, p]);
                AwardControl award = awards[c, p];
                // Active, so that InitUI finds the number Text below it.
                award.gameObject.SetActive(true);
                award.InitUI();
                award.boxIndex = c;
                award.SetPrize(type, fragmentIds[row, p], nums[row, p], boxes[c].BoxId - 1);
                if (type == PrizeType.coin)
                {
                    coins += nums[row, p];
                }
                else if (type == PrizeType.fragment)
                {
                    StoreInventory.GiveItem(ShopScript.ballFragmentIds[fragmentIds[row, p]], nums[row, p]);
                    new EventLogData().SaveEventData(EventLogData.EventType.GetGiftFragment, fragmentIds[row, p] + "," + nums[row, p]);
                }
                if (type != PrizeType.none)
                {
                    awardCount[c]++;
                }
            }
        }
        if (coins > 0)
        {
            Game.instance.GiveFreeCoin(coins);
        }
        ShowTreasureTutorial();
        waitingForOpen = showBox;
    }

    /// <summary>
    /// The chests open at once.
    /// </summary>
    public void OpenBoxDirectly()
    {
        waitingForOpen = false;
        EventLog.Save(EventLog.EventType.AdOpenBox, EventLog.AdOpenBox.OpenBox.ToString());
        for (int c = 0; c < 2; c++)
        {
            chests[c].gameObject.SetActive(true);
            chests[c].SetTrigger("Trigger_Open");
            for (int p = 0; p < 4; p++)
            {
                if (awards[c, p].type != PrizeType.none)
                {
                    awards[c, p].ShowUp();
                }
            }
        }
    }

    /// <summary>
    /// The chests come out closed.
    /// </summary>
    public void ShowBox()
    {
        for (int c = 0; c < 2; c++)
        {
            chests[c].gameObject.SetActive(true);
            chests[c].SetTrigger("Trigger_ShowBox");
        }
    }

    /// <summary>
    /// Button: opens the chests shown closed.
    /// </summary>
    public void OnBoxPressed()
    {
        if (waitingForOpen)
        {
            OpenBoxDirectly();
        }
    }

    private static PrizeType ToAwardPrize(EndlessResultUI.PrizeType type)
    {
        if (type == EndlessResultUI.PrizeType.coin)
        {
            return PrizeType.coin;
        }
        if (type == EndlessResultUI.PrizeType.fragment)
        {
            return PrizeType.fragment;
        }
        return PrizeType.none;
    }

    /// <summary>
    /// The first chests come with the treasure tutorial, the next with the cat ball one; the
    /// fragments of those chests are fixed by ResultTreasure while each is not done.
    /// </summary>
    private void ShowTreasureTutorial()
    {
        if (TutorialManager.Instance == null)
        {
            return;
        }
        bool[] done = Game.instance.playerData.tutorialDone;
        if (!done[(int)TutorialID.FinalTreasureFragment])
        {
            TutorialManager.Instance.ShowTutorialWithoutTarget((int)TutorialID.FinalTreasureFragment, false);
        }
        else if (!done[(int)TutorialID.GetCatBall])
        {
            TutorialManager.Instance.ShowTutorialWithoutTarget((int)TutorialID.GetCatBall, false);
        }
    }
}
