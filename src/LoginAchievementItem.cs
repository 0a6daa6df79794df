/*
 * Shows one day of a seven-day login reward track and lets the player claim it. Two PlayerPrefs
 * values drive it: LoginRewardTime counts the days already claimed, and LastLoginReward holds the
 * last claim date as yyyyMMdd. UpdateUI compares the row's index with that count to choose a got,
 * claimable or unfinished look. A click runs GetLoginReward, which checks both values, grants the
 * item through StoreInventory, stores today's date and the raised count, then repaints this row.
 * Each repaint also asks PanelAchievements to refresh its notify dots.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Soomla.Store;

public class LoginAchievementItem : MonoBehaviour
{
    /// <summary>
    /// Zero-based day this row stands for. It picks the entry in the reward tables and is compared
    /// with the stored count of claimed days.
    /// </summary>
    public int index;

    public Sprite coinSprite;
    public Sprite reviveSprite;
    public Sprite timeSprite;
    public Sprite staminaSprite;

    public Sprite[] iconSprite;
    public Sprite[] fragmentsSprite = new Sprite[4];
    public Sprite iconUnfinished;
    public Sprite iconFinished;
    public Sprite iconRewarded;

    public Color unfinishedColor = Color.gray;
    public Color normalColor = Color.white;
    public Color normalTextColor = Color.blue;
    public Color rewardedTextColor = Color.yellow;

    public Color myBlue = new Color(29.0f / 255.0f, 232.0f / 255.0f, 254.0f / 255.0f);
    public Color myGreen = new Color(93.0f / 255.0f, 250.0f / 255.0f, 89.0f / 255.0f);
    public Color myYellow = new Color(1f, 244.0f / 255.0f, 100.0f / 255.0f);

    float progressBarMaxWidth = 2016.0f;
    /// <summary>
    /// Reward kind per day: 0 coins, 1 stamina, 2 revive, 3 time item, and 1000 or more a fragment
    /// whose slot is the value minus 1000. The same index in loginRewardNum gives the amount.
    /// </summary>
    int[] loginRewardType = new int[7] { 0, 2, 1007, 0, 3, 0, 1001 };
    int[] loginRewardNum = new int[7] { 2000, 3, 5, 3000, 3, 5000, 5 };
    string[] loginRewardName;
    // Use this for initialization
    void Start()
    {
        // Built in the same order as the reward tables, so GetLoginReward can look up a day's
        // name. The click listener is added only after this, so a click never finds the array
        // unset.
        loginRewardName = new string[]{
            LocalizationManager.dictionary["item_coin_name"],
            LocalizationManager.dictionary["item_revive_name"],
            LocalizationManager.dictionary["fighter_fragment"],
            LocalizationManager.dictionary["item_coin_name"],
            LocalizationManager.dictionary["item_time_name"],
            LocalizationManager.dictionary["item_coin_name"],
            LocalizationManager.dictionary["bomb_fragment"]
        };
        gameObject.GetComponent<Button>().onClick.AddListener(GetLoginReward);
        UpdateUI();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateUI()
    {
        // The claimed-day count is also the index of the next claimable day.
        string key = GenLoginRewardKey("LoginRewardTime");
        int loginTimes = PlayerPrefs.GetInt(key, 0);
        bool isInitialized = CanGetLoginReward();
        transform.FindChild("Desc").GetComponent<Text>().text = string.Empty;
        // Shows the day as 1-based, so index 0 reads as day 1.
        transform.FindChild("Title").GetComponent<Text>().text = LocalizationManager.GetReplacableString("login_day_cnt", (index+1).ToString());
        // Example: with two days claimed, rows 0 and 1 show as got. Row 2 shows as claimable only
        // if today is still unclaimed, otherwise as unfinished. Rows 3 to 6 show as unfinished.
        if (index < loginTimes)
        {
            transform.Find("GetText").GetComponent<Text>().text = LocalizationManager.dictionary["achievement_got"];
            SetColorOfChildren(myYellow, normalTextColor);
            SetRewardActive();
        }
        else if (index == loginTimes && isInitialized == true)
        {
            transform.Find("GetText").GetComponent<Text>().text = LocalizationManager.dictionary["achievement_get"];
            SetColorOfChildren(myGreen, normalTextColor);
            SetRewardActive();
        }
        else
        {
            transform.Find("GetText").GetComponent<Text>().text = LocalizationManager.dictionary["achievement_unfinished"];
            SetColorOfChildren(myBlue, normalTextColor);
            SetRewardActive();
        }

        // Also refreshes the panel's notify dots, so the panel instance must already exist
        // whenever a row updates.
        PanelAchievements.instance.UpdateUI();
    }

    void SetRewardActive()
    {
        transform.Find("Reward").GetComponent<Text>().text = loginRewardNum[index].ToString();
        Sprite propSprite;
        switch (loginRewardType[index])
        {
            case 0:
                propSprite = coinSprite;
                break;
            case 1:
                propSprite = staminaSprite;
                break;
            case 3:
                propSprite = timeSprite;
                break;
            case 2:
                propSprite = reviveSprite;
                break;
            default:
                {
                    // Fragment rewards: type 1001 gives fragment slot 1. The clamp keeps the index
                    // within 0 to 8.
                    int fragmentIndex = loginRewardType[index] - 1000;
                    fragmentIndex = Mathf.Clamp(fragmentIndex, 0, 8);
                    propSprite = fragmentsSprite[fragmentIndex];
                    break;
                }
        }
        // The main icon uses iconSprite entry 3 in every state. Only the reward icon changes with
        // the day.
        transform.FindChild("Icon").GetComponent<Image>().sprite = iconSprite[3];
        transform.FindChild("Reward/Icon").GetComponent<Image>().sprite = propSprite;
    }

    private static string GenLoginRewardKey(string key = "LastLoginReward")
    {
        return Commonfunction.GetPrefKey(key);
    }

    /// <summary>
    /// Whether the login reward can still be claimed today.
    /// </summary>
    public static bool CanGetLoginReward()
    {
        // A missing key falls back to "0", so a player who has never claimed can claim. yyyyMMdd
        // strings have a fixed width, so comparing them as integers follows calendar order.
        string keyTime = PlayerPrefs.GetString(GenLoginRewardKey("LastLoginReward"), "0");
        string nowTime = DateTime.Now.ToString("yyyyMMdd");
        int keyTimeNum = System.Convert.ToInt32(keyTime);
        int nowTimeNum = System.Convert.ToInt32(nowTime);
        if (keyTimeNum < nowTimeNum)
        {
            return true;
        }
        return false;
    }

    //获得奖励
    private void GetLoginReward()
    {
        string key = GenLoginRewardKey("LoginRewardTime");
        int loginTimes = PlayerPrefs.GetInt(key, 0);

        // Only the row for the next unclaimed day may claim, and only once per calendar day.
        if (!CanGetLoginReward() || loginTimes != index) return;

        // Here loginTimes equals index, so orderNum is the row's own day. The modulo keeps lookups
        // within the seven-entry tables.
        int orderNum = loginTimes % 7;

        EventLog.FinishLoginMission(orderNum.ToString());

        Time.timeScale = 1f;

        int rewardType = loginRewardType[orderNum];
        int rewardNum = loginRewardNum[orderNum];

        // The dialog reuses the sprite that SetRewardActive placed on the reward icon.
        DialogIndicator.instance.ShowRewardDialog(null, transform.FindChild("Reward/Icon").GetComponent<Image>().sprite,
            rewardNum,
            loginRewardName[orderNum], LocalizationManager.dictionary["login_award"]);

        // Today's date is stored before the item is given, which closes the claim for the rest of
        // the day.
        PlayerPrefs.SetString(GenLoginRewardKey("LastLoginReward"), DateTime.Now.ToString("yyyyMMdd"));

        if (rewardType == 0)//金币
        {
            new EventLogData().SaveEventData(EventLogData.EventType.GetAchieveReward, "login times:" + loginTimes);
            new EventLogData().SaveEventData(EventLogData.EventType.GetGiftCoin, rewardNum.ToString());
            StoreInventory.GiveItem("currency_coin", rewardNum);
        }
        else if (rewardType == 1)//体力
        {
            new EventLogData().SaveEventData(EventLogData.EventType.GetAchieveReward, "login times:" + loginTimes);
            new EventLogData().SaveEventData(EventLogData.EventType.GetGiftStamina, rewardNum.ToString());
            StoreInventory.GiveItem("good_stamina", rewardNum);
        }
        else if (rewardType == 2)//复活
        {
            new EventLogData().SaveEventData(EventLogData.EventType.GetAchieveReward, "login times:" + loginTimes);
            new EventLogData().SaveEventData(EventLogData.EventType.GetGiftRevive, rewardNum.ToString());
            StoreInventory.GiveItem("good_revive", rewardNum);
        }
        else if (rewardType == 3)//时间暂停
        {
            new EventLogData().SaveEventData(EventLogData.EventType.GetAchieveReward, "login times:" + loginTimes);
            new EventLogData().SaveEventData(EventLogData.EventType.GetGiftTime, rewardNum.ToString());
            StoreInventory.GiveItem("good_time_revive", rewardNum);
        }
        else if (rewardType >= 1000)//碎片
        {
            new EventLogData().SaveEventData(EventLogData.EventType.GetAchieveReward, "login times:" + loginTimes);
            new EventLogData().SaveEventData(EventLogData.EventType.GetGiftFragment, rewardNum.ToString());
            // Example: type 1001 gives ballIndex 1, so five units of ShopScript.ballFragmentIds[1]
            // are granted.
            int ballIndex = rewardType - 1000;
            StoreInventory.GiveItem(ShopScript.ballFragmentIds[ballIndex], rewardNum);
        }

        // Raising the count makes the next row the claimable one on a later day. Save writes both
        // keys to disk before the row repaints.
        loginTimes++;
        PlayerPrefs.SetInt(key, loginTimes);
        PlayerPrefs.Save();
        UpdateUI();
    }

    /// <summary>
    /// Tints the row background, border, title, description, button frame and button label with the
    /// single state color.
    /// </summary>
    void SetColorOfChildren(Color color, Color textColor)
    {
        transform.GetComponent<Image>().color = color;
        transform.FindChild("IconBorder").GetComponent<Image>().color = color;
        transform.FindChild("Title").GetComponent<Text>().color = color;
        transform.FindChild("Desc").GetComponent<Text>().color = color;
        transform.FindChild("GetFrame").GetComponent<Image>().color = color;
        transform.FindChild("GetText").GetComponent<Text>().color = color;
    }
}
