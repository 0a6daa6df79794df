/*
 * Drives one row of the achievement list, or a daily-login reward row when isLoginType is set.
 * Setting AchievementId calls UpdateUI, which looks up the row's config in AchievementManager and
 * turns the Game Center percentage into a progress count. It then fills the texts, bar and tint
 * according to status, sets the reward icon through SetRewardActive and refreshes the panel. A
 * click runs GetReward. A login row grants coin and hides itself; an achievement row in Finished
 * status is marked Rewarded, grants its item through StoreInventory, shows a dialog and redraws.
 * CanGetLoginReward and GetLoginReward share two PlayerPrefs keys: a claim counter capped at 7 and
 * the last claim day stored as yyyyMMdd.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Soomla.Store;

public class AchievementItem : MonoBehaviour
{
	//为了区别登录奖励的序列
	public bool isLoginType;

	/// <summary>
	/// Coins granted by a login row; UpdateUI also shows this amount in the row's Reward text.
	/// </summary>
	public int coin = 1000;

	/* 预设图片 */
	public Sprite[] fragmentsSprite = new Sprite[4];
	
	public Sprite normalSprite;
	public Sprite rewardedSprite;
	/// <summary>
	/// Reward icons chosen in SetRewardActive by config.type: 0 coin, 1 stamina, 2 revive, 3 time.
	/// </summary>
	public Sprite coinSprite;
	public Sprite reviveSprite;
	public Sprite timeSprite;
	public Sprite staminaSprite;

	//ICON
	public Sprite[] iconSprite;
	public Sprite iconUnfinished;   //未完成
	public Sprite iconFinished;    //已完成
	public Sprite iconRewarded;   //已领取
	/* 成就颜色 */
	public Color unfinishedColor = Color.gray;
    public Color normalColor = Color.white;
	public Color normalTextColor = Color.blue;
	public Color rewardedTextColor = Color.yellow;
	/// <summary>
	/// Row tints applied by SetColorOfChildren: blue for Unfinished, green for Finished, yellow for
	/// Rewarded.
	/// </summary>
	public Color myBlue = new Color(0.1137255f,0.9098039f,0.99607843f);
	public Color myGreen = new Color(0.3647059f,0.98039216f, 0.34901962f);
	public Color myYellow = new Color(1,0.95686275f,0.39215687f);

    /// <summary>
    /// Bar width at 100% progress; UpdateUI multiplies it by the progress fraction.
    /// </summary>
    private float progressBarMaxWidth = 2016;
	
	private string achievementId;

	public string AchievementId {
		get {
			return achievementId;
		}
		// Assigning the id redraws the row at once, so dictConfig must already hold the id and the
		// child objects must exist.
		set {
			achievementId = value;
			UpdateUI();
		}
	}

    public int[] loginRewardType = new int[7] {0,2,1007,0,3,0,1001};
    public int[] loginRewardNum = new int[7] {1000 , 3 , 5 , 2000, 3 , 5000 , 5 };

    public void UpdateUI(){
        //如果是LOGIN ITEM
        if (isLoginType)
        {
            // Login rows show only the coin amount and skip every achievement lookup.
            transform.Find("Reward").GetComponent<Text>().text = coin.ToString();
            return;
        }

        if (string.IsNullOrEmpty(achievementId)){
			return;
		}

        //get config
        AchievementManager.Config config = AchievementManager.Instance.dictConfig[achievementId];
        //get status
        AchievementManager.AchieveStatus achievementStatus = AchievementManager.Instance.GetAchievementStatus(achievementId, config.condition);

        //set progress  BY GAME CENTER
        int progress = 0;
        // Game Center reports percent complete, which is turned back into units of the condition.
        // For example, condition 50 at 40 percent gives Convert.ToInt32(50 * 0.4) = 20.
        progress = Convert.ToInt32(config.condition * (GameCenterManager.GetRemoteAchievementProgress(config.id) / 100.0f));

        int condition = config.condition;
        // Progress is capped at the condition for both the bar and the text, so 60 of 50 shows
        // "50/50" and a full bar. With condition 0 and non-negative progress the first test fails,
        // so no division by zero occurs and the bar is full.
        float progressPercent = progress < condition ? progress / (float)condition : 1.0f;
        transform.FindChild("progressText").GetComponent<Text>().text =
            ((progress < condition ? progress: condition) + "/" + condition);
        transform.FindChild("progressBg/progressBar").GetComponent<RectTransform>().sizeDelta = new Vector2(progressBarMaxWidth * progressPercent, 210);

        //set desc
        transform.FindChild("Desc").GetComponent<Text>().text = LocalizationManager.dictionary[config.desc];
        //set title
        transform.FindChild("Title").GetComponent<Text>().text = LocalizationManager.dictionary[config.title];

        //set properties according to status
        Debug.Log("status switch start");
        // Status sets the GetText label and the tint; every branch then sets the reward count and
        // icon.
        switch (achievementStatus){
		case AchievementManager.AchieveStatus.Unfinished:
			transform.Find("GetText").GetComponent<Text>().text = LocalizationManager.dictionary["achievement_unfinished"];
			SetColorOfChildren(myBlue,normalTextColor);
			SetRewardActive(config);
            break;
		case AchievementManager.AchieveStatus.Finished:
			transform.Find("GetText").GetComponent<Text>().text = LocalizationManager.dictionary["achievement_get"];
			SetColorOfChildren(myGreen,normalTextColor);
			SetRewardActive(config);
            break;
		case AchievementManager.AchieveStatus.Rewarded:
			transform.Find("GetText").GetComponent<Text>().text = LocalizationManager.dictionary["achievement_got"];
			SetColorOfChildren(myYellow,normalTextColor);
			SetRewardActive(config);
            break;
		}
		// The enclosing panel is refreshed after every row update, including each id assignment
		// and each claimed reward.
		PanelAchievements.instance.UpdateUI ();
	}

	/// <summary>
	/// Types 0 to 3 map to fixed sprites. Any other type is treated as a fragment offset by 1000
	/// and clamped to 0..8, so type 1003 gives index 3.
	/// </summary>
	private void SetRewardActive(AchievementManager.Config config){
		transform.Find("Reward").GetComponent<Text>().text = config.count.ToString();
		Sprite sprite;
		switch (config.type) {
		case 0:
			sprite = coinSprite;
			break;
		case 1:
			sprite = staminaSprite;
			break;
		case 3:
			sprite = timeSprite;
			break;
		case 2:
			sprite = reviveSprite;
			break;
		default:
			int index = config.type - 1000;
			index = Mathf.Clamp(index,0,8);
			sprite = fragmentsSprite[index];
			break;
		}
		transform.FindChild ("Reward/Icon").GetComponent<Image>().sprite = sprite;

        //ICON 0-38
        int[] iconArray = new int[39]{ 0, 1, 2, 30, 31, 38, 
                                        3, 4, 5, 6, 26, 7, 23, 27, 8, 9, 10, 32, 33, 34, 35, 36, 
                                        18, 14, 13, 15, 12, 16, 17, 11, 24, 19, 20, 21, 22, 26, 28, 29, 37 };
        // config.index goes through iconArray to a position in iconSprite, so it must be in 0..38.
        transform.FindChild("Icon").GetComponent<Image>().sprite = iconSprite[iconArray[config.index]];
	}
	
	/// <summary>
	/// Builds a PlayerPrefs key with Commonfunction.GetPrefKey; both login-reward methods pass an
	/// explicit name.
	/// </summary>
	private static string GenLoginRewardKey(string key = "LastLoginReward")
	{
		return Commonfunction.GetPrefKey(key);
	}

	/// <summary>
	/// A reward can be claimed when fewer than 7 claims are recorded and the stored day is earlier
	/// than today. Days compare as yyyyMMdd integers, so a later calendar day is always a larger
	/// number, even across month or year ends. A missing day defaults to "0", which allows the
	/// first claim.
	/// </summary>
	public static bool CanGetLoginReward()
	{
		string key = GenLoginRewardKey("LoginRewardTime");
		int rewardTimes = 0;
		if(PlayerPrefs.HasKey(key))
		{
			rewardTimes = PlayerPrefs.GetInt(key);
		}
		if(rewardTimes >= 7)
			return false;

		string lastLoginDate = PlayerPrefs.GetString(GenLoginRewardKey("LastLoginReward"),"0");
		string curDate = System.DateTime.Now.ToString("yyyyMMdd");

		int lastIntDate = Convert.ToInt32(lastLoginDate);
		int curIntDate = Convert.ToInt32(curDate);
		
		if(lastIntDate < curIntDate)
		{
			return true;
		}
		
		return false;
	}
	
	//获取登录奖励
	void GetLoginReward()
	{
		// This method grants without checking CanGetLoginReward itself: it stores today, gives the
		// coins and raises the counter toward the cap of 7.
		string key = GenLoginRewardKey("LoginRewardTime");
		int rewardTimes = 0;
		if(PlayerPrefs.HasKey(key))
		{
			rewardTimes = PlayerPrefs.GetInt(key);
		}

		PlayerPrefs.SetString(GenLoginRewardKey("LastLoginReward"),System.DateTime.Now.ToString("yyyyMMdd"));
		StoreInventory.GiveItem("currency_coin",coin);
		rewardTimes ++;
		PlayerPrefs.SetInt(key,rewardTimes);
		// Save writes the prefs to disk so that the claim persists.
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Click handler registered in Start.
	/// </summary>
	void GetReward()
	{
	    //如果是LOGIN ITEM
	    if (isLoginType)
	    {
	        //执行登录奖励
	        GetLoginReward();
            // The login row hides itself after claiming.
            gameObject.SetActive(false);
	        return;
	    }

		if (string.IsNullOrEmpty(achievementId)){
			return;
		}
		// Logged on every click of an achievement row, before the status is checked.
		EventLog.FinishAchivement (achievementId.ToString ());
		AchievementManager.Config config = AchievementManager.Instance.dictConfig[achievementId];
		AchievementManager.AchieveStatus achievementStatus = AchievementManager.Instance.GetAchievementStatus(achievementId, config.condition);
        // Only Finished pays out. Unfinished and Rewarded clicks do nothing more, so a reward
        // cannot be claimed twice.
        if (achievementStatus == AchievementManager.AchieveStatus.Finished)
        {

			// Status becomes Rewarded before any item is granted.
			AchievementManager.Instance.SetAchievementStatus(achievementId,AchievementManager.AchieveStatus.Rewarded);
			// Indexed by config.type 0..3, in the same order as the branches below.
			string[] rewardStr = new string[]{  LocalizationManager.dictionary["item_coin_name"],
				LocalizationManager.dictionary["item_stamina_name"] , 
				LocalizationManager.dictionary["item_revive_name"] ,
				LocalizationManager.dictionary["item_time_name"] };
			// Indexed by config.type minus 1000.
			string[] fragmentsName = new string[]{LocalizationManager.dictionary["ninja_fragment"],
				LocalizationManager.dictionary["bomb_fragment"],
				LocalizationManager.dictionary["snow_fragment"],
				LocalizationManager.dictionary["drill_fragment"],
				LocalizationManager.dictionary["rocket_fragment"],
				LocalizationManager.dictionary["fairy_fragment"],
				LocalizationManager.dictionary["magnet_fragment"],
				LocalizationManager.dictionary["fighter_fragment"]};
			// Stays empty if config.type matches no branch, but the dialog is still shown.
			string rewardName = string.Empty;
            if (config.type == 0)
            {
				new EventLogData().SaveEventData (EventLogData.EventType.GetAchieveReward,achievementId);
				new EventLogData().SaveEventData (EventLogData.EventType.GetGiftCoin,config.count.ToString());
				Debug.Log("REWARD_COIN");
				StoreInventory.GiveItem("currency_coin", config.count);
				rewardName = rewardStr[config.type];
				Debug.Log("REWARD_COIN Soomla end");
            }
            else if (config.type == 1)
            {
				new EventLogData().SaveEventData (EventLogData.EventType.GetAchieveReward,achievementId);
				new EventLogData().SaveEventData (EventLogData.EventType.GetGiftStamina,config.count.ToString());
				Debug.Log("REWARD_ITEM_STAMINA");
				StoreInventory.GiveItem("good_stamina", config.count);
				rewardName = rewardStr[config.type];
				Debug.Log("REWARD_ITEM_STAMINA Soomla end");
            }
            else if (config.type == 2)
            {
				new EventLogData().SaveEventData (EventLogData.EventType.GetAchieveReward,achievementId);
				new EventLogData().SaveEventData (EventLogData.EventType.GetGiftRevive,config.count.ToString());
				Debug.Log("REWARD_ITEM_REVIVE");
				StoreInventory.GiveItem("good_revive", config.count);
				rewardName = rewardStr[config.type];
				Debug.Log("REWARD_ITEM_REVIVE Soomla end");
            }
            else if (config.type == 3)
            {
				new EventLogData().SaveEventData (EventLogData.EventType.GetAchieveReward,achievementId);
				new EventLogData().SaveEventData (EventLogData.EventType.GetGiftTime,config.count.ToString());
				Debug.Log("REWARD_ITEM_TIME");
				StoreInventory.GiveItem("good_time_revive", config.count);
				rewardName = rewardStr[config.type];
				Debug.Log("REWARD_ITEM_TIME Soomla end");
            }
			else if (config.type >= 1000)
            {
				new EventLogData().SaveEventData (EventLogData.EventType.GetAchieveReward,achievementId);
				new EventLogData().SaveEventData (EventLogData.EventType.GetGiftFragment,config.count.ToString());
				// For example, type 1002 grants ShopScript.ballFragmentIds[2].
				int index = config.type - 1000;
				Debug.Log("type >= 1000");
				StoreInventory.GiveItem(ShopScript.ballFragmentIds[index], config.count);
				rewardName = fragmentsName[config.type - 1000];
				Debug.Log("type >= 1000 Soomla end");
			}
			//update popup

			DialogIndicator.instance.ShowRewardDialog(
				null,
				transform.FindChild("Reward/Icon").GetComponent<Image>().sprite,
				config.count,
				rewardName,
				LocalizationManager.dictionary["achievement_award"]);

		
			// Redraws the row so that it shows the Rewarded label and tint.
			UpdateUI();
		}
	}
	
	/// <summary>
	/// Tints the row background and its named children with one color; every listed child must
	/// exist under this transform.
	/// </summary>
	private void SetColorOfChildren(Color color,Color textColor){
		transform.GetComponent<Image>().color = color;
		transform.FindChild("IconBorder").GetComponent<Image>().color = color;
		transform.FindChild("Title").GetComponent<Text>().color = color;
		transform.FindChild("Desc").GetComponent<Text>().color = color;
		transform.FindChild("GetFrame").GetComponent<Image>().color = color;
		transform.FindChild("GetText").GetComponent<Text>().color = color;
		transform.FindChild("progressBg").GetComponent<Image>().color = color;
        transform.FindChild("progressBg/progressBar").GetComponent<Image>().color = color;
    }
	
	// Use this for initialization
	void Start () {
		// A click on the row's Button runs GetReward.
		gameObject.GetComponent<Button> ().onClick.AddListener (GetReward);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
