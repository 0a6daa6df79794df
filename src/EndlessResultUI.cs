/*
 * Drives the end-of-run results screen. Awake caches the child widgets, fills in localized text
 * and hooks up the sharing callbacks. InitiateUI then resets the counters, credits the stage coins
 * and, on a win, builds three treasure boxes and draws two of them for TreasureChestControl. After
 * that, Update ticks the wave and coin counters once StartCounting has been called. TestNewBest
 * leads to PopupDoubleChoice, which either waits for the double-coin ad buttons or adds the coins
 * straight away. The fields tgtCoinNum, currentCoinNum, counting and doubleMoneyFlag are shared by
 * InitiateUI, UpdateUI and DoubleTheMoney.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System.Linq;
using System;
using System.IO;
using cn.sharesdk.unity3d;

public class EndlessResultUI : MonoBehaviour {
	/// <summary>
	/// Kind of each slot in the prize grids. Vacant fills the fragment slots a box does not use.
	/// </summary>
	public enum PrizeType
	{
		coin,
		fragment,
		vacant
	}

	private Transform tr;

	/// <summary>
	/// Longest time the wave counter may take, in seconds. InitiateUI raises countingSpd so the
	/// count fits within it.
	/// </summary>
	private float maxCountingTime = 2.0f;
	private float countingSpd = 10.0f;

	//波次计数
	public HeaderCoinIndicator headerCoin;
	private Text currentWave, bestWave;
	private Text coinText;
	
	private GameObject newBestIcon;

	//美术资源动态变化
	private Image whiteCatImg;
	private Image ball1Img, ball2Img;
	private Transform notify; //小红点
	private Button shopBtn;
	private Transform ballPanel;
    /// <summary>
    /// Holds the three generated boxes at first. Each DrawBox pick is then removed, so one box is
    /// left after the two draws.
    /// </summary>
    private List<ResultTreasure> boxes = new List<ResultTreasure>();
	
	//计数控制
	private float targetWaveNum, currentWaveNum;
	
	//动画控制
	private Animator resultAnimator;
	private Animator ballPanelAnimator;
	private Animator popupAnimator;
	private Animator commonAnimator;

	//数据显示
	private bool counting;
	/// <summary>
	/// Set by DoubleTheMoney so that UpdateUI counts coins up to the doubled target once the first
	/// count has finished.
	/// </summary>
	private bool doubleMoneyFlag;
	private float coinCountingSpd;
	private float tgtCoinNum, currentCoinNum;
	private string currentNumString, currentCoinString;

	//点击后按钮结算
	private Text popupCoinText;

	//音效
	private int sfxChannel;

	/// <summary>
	/// Stays false until InitiateUI has set the targets, so Update does nothing before that.
	/// </summary>
	private bool UpdateUIFlag;

	private int index;

	/// <summary>
	/// Indexed by playerData.catId to pick the sprite key for the cat image.
	/// </summary>
	public static string[] cats = new string[] { "normal", "punk", "robot", "dog" };
	
	public static readonly string SCREENSHOT_NAME = "share.png"; 

    // Treasures
    private Transform treasures;
	private Transform treasuresFailed;
	private Transform titleText;
	private Transform titleTextFailed;

    /// <summary>
    /// Each grid has one row per box and four columns: column 0 is the coin prize and columns 1 to
    /// 3 are fragments. GenerateAnimation fills the grids.
    /// </summary>
    public PrizeType[,] prizeTypes;
	public int[,] fragmentIDs;
	public int[,] prizeNumbers;

	public int chestNum;

    //微信分享
    private ShareSDK ssdk;

	private static EndlessResultUI _instance;
	/// <summary>
	/// Returns the component whose Awake ran most recently.
	/// </summary>
	public static EndlessResultUI instance {
		get {
			return _instance;
		}
	}

	void Awake ()
	{
		// Set first, so that other code can reach this screen as soon as Awake has run.
		_instance = this;
		tr = transform;
		// FindChild returns null for a missing child, so a renamed child makes these lookups
		// throw.
		headerCoin = tr.FindChild ("CoinText").GetComponent<HeaderCoinIndicator> ();

		currentWave = tr.FindChild ("CurrentWave").GetComponent<Text> ();
		bestWave = tr.FindChild ("Best").GetComponent<Text> ();
		newBestIcon = tr.FindChild ("NewBest").gameObject;
        
		whiteCatImg = tr.FindChild ("WhiteCat").GetComponent<Image> ();
		ball1Img = tr.FindChild ("Ball1").GetComponent<Image> ();
		ball2Img = tr.FindChild ("Ball2").GetComponent<Image> ();
		notify = tr.FindChild ("Notify");
		shopBtn = tr.FindChild ("ShopButton").GetComponent<Button> ();
		coinText = tr.FindChild ("coin_Num").GetComponent<Text> ();

		resultAnimator = GetComponent<Animator> ();
		// The ball panel, popup and common animator are siblings under the parent, not children of
		// this object.
		ballPanel = tr.parent.FindChild ("Panel_ball");
		ballPanelAnimator = ballPanel.GetComponent<Animator> ();
		popupAnimator = tr.parent.FindChild ("Panel_Popup").GetComponent<Animator> ();
		commonAnimator = tr.parent.FindChild ("Panel_animator").GetComponent<Animator> ();

        treasures = tr.FindChild("Treasures");
		treasuresFailed = tr.FindChild("TreasuresFailed");
		titleText = tr.FindChild("Header/Text");
		titleTextFailed = tr.FindChild("Header/TextFailed");

		// Hints are reloaded before GetRandomHint so that the loss panel draws from the
		// result-scene hint set.
		HintsManager.Instance.ReloadConfigs(HintsManager.resultSceneHitPath);
		treasuresFailed.FindChild("black/Tips").GetComponent<Text>().text = HintsManager.Instance.GetRandomHint();
		treasures.FindChild("black/Tips").GetComponent<Text>().text = LocalizationManager.dictionary["result_tips_open_box"];
		treasures.FindChild("black/ADOneMoreChance/Text").GetComponent<Text>().text = LocalizationManager.dictionary["result_tips_open_box_ads"];

		tr.parent.FindChild("Panel_Popup/Desc1").GetComponent<Text>().text = LocalizationManager.dictionary["double_desc_1"];
		tr.parent.FindChild("Panel_Popup/Desc2").GetComponent<Text>().text = LocalizationManager.dictionary["double_desc_2"];

		LocalizationManager.SetUITextContent(tr.FindChild ("OKButton/Text").GetComponent<Text>(), "common_ok");
		// With this font, the OK label gets tighter line spacing.
		if (LocalizationManager.GetFontName() == "GALACTIC VANGUARDIAN NCV")
		{
			tr.FindChild ("OKButton/Text").GetComponent<Text>().lineSpacing = 0.8f;
		}

		LocalizationManager.SetUITextContent(titleText.GetComponent<Text>(), "result_title_win");
		LocalizationManager.SetUITextContent(titleTextFailed.GetComponent<Text>(), "result_title_lose");

		popupCoinText = tr.parent.FindChild ("Panel_Popup/Text").GetComponent<Text> ();
		
		// The popup shows the stage coins as six digits; for example, 320 is formatted by
		// CovertIntToString with width 6.
		popupCoinText.text = Common.CovertIntToString (Game.instance.stagePlayData.StageCoin, 6);
		currentWaveNum = 0.0f;
		// Both ranking buttons are hidden, even though onRankingButtonPressed stays wired.
		tr.FindChild("RankingButtonBase").gameObject.SetActive(false);
		tr.FindChild("RankingButton").gameObject.SetActive(false);
		// Needs a scene object named ShareSDK with that component, or this line throws.
		ssdk = GameObject.Find("ShareSDK").GetComponent<ShareSDK>();
        ssdk.shareHandler = ShareResultHandler;
        ssdk.authHandler = AuthResultHandler;
    }
	// Use this for initialization
	void Start () {

        // The interstitial shows once the configured interval has passed since the stored
        // timestamp. For example, with a stored 1000, an interval of 300 and a current time of
        // 1350, the time left is -50, so the ad shows and 1350 is stored.
        if (Config.Instance.IsAdOn("result_popup"))
        {
            int currentTimestamp = Common.GetCurrentTime();
            int nextPopupTimestamp = Game.instance.playerData.pausePopupAdsTimestamp + Config.Instance.GetAdIntervalSeconds("result_popup");
            int leftTimestamp = nextPopupTimestamp - currentTimestamp;
            if ((leftTimestamp <= 0) && (leftTimestamp <= 0))
            {
                PeldaraSDKHelper.ShowInterstitialAd("7");
                Game.instance.playerData.pausePopupAdsTimestamp = currentTimestamp;
                // The success callback is assigned after the show call, and it replaces any
                // earlier handler.
                PeldaraSDKHelper.OnInterstitialAdSuccess = OnShowInterstitialAdSucc;
            }
        }
        
		// Records the result step with the wave index endlessResult minus one.
		TutorialLog.Save(TutorialLog.TutorialStepType.ShowResult, (Game.instance.endlessResult - 1).ToString());
	}

    /// <summary>
    /// After an interstitial, offers a paid ad-removal purchase. Confirming starts payment and the
    /// cancel action does nothing.
    /// </summary>
    private void OnShowInterstitialAdSucc()
    {
        DialogIndicator.instance.SetDialogTitle (LocalizationManager.dictionary ["info_title"]);
        DialogIndicator.instance.SetContent("是否花费6元购买去除广告？");
        DialogIndicator.instance.ShowDialog(() =>
        {
            PeldaraSDKHelper.PeldaraPay("com.solvetec.cubecat.removead");
        }, () =>
        {
            
        }, false);
    }

    // Update is called once per frame
    void Update () 
	{
		// Runs only after InitiateUI has set its targets.
		if (UpdateUIFlag)
			UpdateUI ();
	}


	/// <summary>
	/// Prepares the results screen for the finished run. showBox chooses between showing closed
	/// boxes first and opening the drawn boxes directly.
	/// </summary>
	public void InitiateUI(bool showBox)
	{
		AudioManager.Instance.StopBgm ();
		AudioManager.Instance.StopSpecialBgm ();
		// The texts and counters are zeroed so that the count-up starts from 0.
		currentWave.text = "00";
		coinText.text = "000000";
		counting = false;
		currentWaveNum = 0;
		currentCoinNum = 0;
		// The target wave is the wave count for the special stage id, and endlessResult minus one
		// otherwise.
		targetWaveNum = Game.instance.ActiveStageId == StageAccessor.TIANTI_STAGE_ID ? StageManager.Instance.waveCnt : (Game.instance.endlessResult + (Game.instance.isWin?-1:-1));
        // Win shows the treasures and the win title, and loss shows the hint panel and the loss
        // title.
        treasures.gameObject.SetActive(Game.instance.isWin);
		treasuresFailed.gameObject.SetActive(!Game.instance.isWin);
		titleText.gameObject.SetActive(Game.instance.isWin);
		titleTextFailed.gameObject.SetActive(!Game.instance.isWin);
		if (Game.instance.isWin)
        {   
			// A fresh list is built, so boxes from an earlier call are dropped.
			boxes = new List<ResultTreasure> ();
		    // Generates boxes of tier 1, 2 and 3 for the reached wave.
		    for (int i = 1; i <= 3; i++)
		    {
		        var boxInfo = new ResultTreasure();
		        boxInfo.GenBox(Game.instance.endlessResult - 1, i);
		        boxes.Add(boxInfo);

                string log = string.Empty;
                foreach (var fragment in boxInfo.fragments)
		        {
                    log += " " + Game.instance.masterBallData[fragment.Value.fragmentId, 1] + "=" + fragment.Value.amount + " ";
		        }
            }
			// Must run while boxes still holds all three, because the prize grids are indexed by
			// the original box positions.
			GenerateAnimation (boxes);
				
		    // The copy keeps the original order, so the chest IDs are grid rows 0 to 2. For
		    // example, if the first draw picks index 2 and the second picks from [0, 1] and lands
		    // on 0, then chest1ID is 2 and chest2ID is 0.
		    var temp = new List<ResultTreasure>(boxes);
		    var chest1 = DrawBox();
		    int chest1ID = temp.IndexOf(chest1);
		    // Removing the pick stops the second draw from choosing the same box.
		    boxes.Remove(chest1);
		    var chest2 = DrawBox();
		    int chest2ID = temp.IndexOf(chest2);
		    boxes.Remove(chest2);
			// Without showBox, the prizes are set up and the chests open at once. With showBox,
			// the closed boxes are shown first and the prizes are passed with the flag true.
			if (!showBox) {
				TreasureChestControl.Instance.ShowPrize (
					prizeTypes, fragmentIDs, prizeNumbers,
					chest1ID, chest2ID, chest1, chest2, false);
				TreasureChestControl.Instance.OpenBoxDirectly ();
			} else {
				TreasureChestControl.Instance.ShowBox ();
				TreasureChestControl.Instance.ShowPrize (
					prizeTypes, fragmentIDs, prizeNumbers,
					chest1ID, chest2ID, chest1, chest2, true);
			}
		}
		tgtCoinNum = Game.instance.stagePlayData.StageCoin;
		bestWave.text = "00";
		// Non-special stages pad the best wave to two digits, for example 7 becomes "07". The
		// special stage shows its own wave count unpadded.
		if (Game.instance.onePlaySaveData != null)
		{
			if (Game.instance.ActiveStageId != StageAccessor.TIANTI_STAGE_ID)
			{
				int best = Game.instance.onePlaySaveData.startBestWave;
				bestWave.text = (best < 10 ? "0" : string.Empty) + best.ToString();
			}
			else
			{
				bestWave.text = TianTiManager.TianTiWaveCnt.ToString();
			}
		}

        if (Game.instance.IsStaffActiveStage())
        {
            Game.instance.playerData.staffFinished = true;
        }

		// Stage coins are credited here, before any doubling. A successful ad credits them a
		// second time.
		Game.instance.GiveFreeCoin(Game.instance.stagePlayData.StageCoin);  

        Game.instance.logUploader.TryToUpload();

		// Caps the count at maxCountingTime. For example, 40 waves at 10 per second would take 4
		// s, so the speed becomes 40 / 2 = 20.
		if (targetWaveNum / countingSpd > maxCountingTime)
		{
			countingSpd = targetWaveNum / maxCountingTime;
		}

		// Coin speed is scaled so the coin counter reaches its target at the same moment the wave
		// counter does. For example, 40 waves at speed 20 take 2 seconds, so 600 coins count at
		// 300 per second. Zero waves count as one, so the speed stays a number.
		coinCountingSpd = tgtCoinNum / (Mathf.Max(targetWaveNum, 1) / countingSpd);
		
		newBestIcon.SetActive (Game.instance.isHighScore);
		whiteCatImg.sprite = AtlasManager.dictSprites [cats [Game.instance.playerData.catId]];
		ball1Img.sprite = AtlasManager.dictSprites [Game.instance.masterBallData [Game.instance.playerData.firstBallId, 0]];
		// A secondBallId of -1 means there is no second ball, so its image is hidden.
		if (Game.instance.playerData.secondBallId == -1)
			ball2Img.gameObject.SetActive (false);
		else
			ball2Img.sprite = AtlasManager.dictSprites [Game.instance.masterBallData [Game.instance.playerData.secondBallId, 0]];

		TryShowNotify ();

		Game.instance.CheckUnlockAvatar ();

		// Lets Update start driving UpdateUI, although nothing counts until StartCounting sets
		// counting.
		UpdateUIFlag = true;
		resultAnimator.CrossFade("Result_ComeOut",0.0f);
	}

    /// <summary>
    /// Picks one of the remaining boxes by weight, using the config for the wave tier and each
    /// box's BoxId.
    /// </summary>
    private ResultTreasure DrawBox()
    {
        var targetWaveId = Game.instance.endlessResult - 1;
        // Groups waves in tens and clamps the tier to 1 to 5. Wave 25 gives 24 / 10 + 1 = 3, and
        // wave 60 gives 6, which clamps to 5. Wave 0 gives -1 / 10, which truncates to 0, plus 1 =
        // 1.
        var waveTypeId = (targetWaveId - 1) / 10 + 1;
        waveTypeId = Mathf.Clamp(waveTypeId, 1, 5);

        var boxWeight = new List<int>();
        for (int i = 0; i < boxes.Count; i++)
        {
            boxWeight.Add(Config.Instance._boxDraw[waveTypeId][boxes[i].BoxId].weight);
        }
        var box = ResultTreasure.GetRandomElement(boxes, boxWeight);
        return box;
    }

	/// <summary>
	/// Counts waves and coins together first. After that, it only counts coins up to a doubled
	/// target.
	/// </summary>
	void UpdateUI ()
	{
		if (counting)
		{
			currentWaveNum += countingSpd * Time.deltaTime;
			currentCoinNum += coinCountingSpd * Time.deltaTime;
			// Both counters snap to their targets in the same frame, so float drift in the coin
			// count never shows.
			if(currentWaveNum >= targetWaveNum)
			{
				currentWaveNum = targetWaveNum;
				currentCoinNum = tgtCoinNum;
				counting = false;
				AudioManager.Instance.StopSfx(sfxChannel);
				resultAnimator.SetTrigger("Trigger_FinishCounting");
				// On a loss, the double-coin step is skipped and the light is turned off.
				if (!Game.instance.isWin)
				{
					resultAnimator.SetTrigger("Trigger_GiveUpDoule");
					resultAnimator.SetTrigger("Trigger_Light_Off");
				}
			}
			// Floors the values for display as six-digit coins and two-digit waves.
			currentCoinString = Common.CovertIntToString(Mathf.FloorToInt(currentCoinNum), 6);

			currentNumString = Common.CovertIntToString (Mathf.FloorToInt(currentWaveNum), 2);
			currentWave.text = currentNumString;

            coinText.text = currentCoinString;
		}

		else if (doubleMoneyFlag)
		{
			// Counts at four times the base coin speed. For example, after 600 coins are doubled
			// to 1200 at a base speed of 300 per second, the extra 600 take half a second.
			currentCoinNum += coinCountingSpd * 4.0f * Time.deltaTime;
			if (currentCoinNum >= tgtCoinNum)
			{
				currentCoinNum = tgtCoinNum;
				doubleMoneyFlag = false;
				resultAnimator.SetTrigger("Trigger_GiveUpDoule");
			}
			currentCoinString = Common.CovertIntToString(Mathf.FloorToInt(currentCoinNum), 6);
           
            coinText.text = currentCoinString;
		}
	}

	/// <summary>
	/// The sound loops, and its channel is kept so that UpdateUI can stop it when counting ends.
	/// </summary>
	public void StartCounting ()
	{
		counting = true;
		sfxChannel = AudioManager.Instance.PlaySfx("SE_catball_leveluping", 1.0f, 1.0f, 0.0f, true);
	}
	
	/// <summary>
	/// Clearing isHighScore means a repeat call takes the cheer branch. The new-best branch reaches
	/// the popup after a one-second delay through CatFeverCoroutine.
	/// </summary>
	public void TestNewBest ()
	{		
		if (Game.instance.isHighScore)
		{
			Game.instance.isHighScore = false;
			resultAnimator.SetTrigger("Trigger_NewBest");
			StartCoroutine(CatFeverCoroutine());
		}
		else
		{
			resultAnimator.SetTrigger("Trigger_CatCheer");			
			StartCoroutine(PopupDoubleChoice());
		}
	}

	public IEnumerator PopupDoubleChoice ()
	{
        print("PopupDoubleChoice !!!!");

		bool canViewAds = PeldaraSDKHelper.CouldShowAd ();
        // Ads are turned off for stage id 65534.
        if (Game.instance.ActiveStageId == 65534)
            canViewAds = false;

		if (Game.instance.isWin) {
			AudioManager.Instance.PlaySfx ("sfx_resultscene_number", -1, 1, 0, false);
		} else {
			AudioManager.Instance.PlaySfx ("bgm_GameOver", -1, 1, 0, false);
		}

		if (canViewAds) 
		{
			// The two-second wait applies only when the double-coin choice will be offered.
			yield return new WaitForSeconds (2.0f);
		}

		if (Game.instance.isWin) {
			AudioManager.Instance.FadeInBgm ("bgm_victory", 500, true);
		}

		// The double button is usable only when an ad can be shown. Otherwise the coins are added
		// at once.
		tr.parent.FindChild ("Panel_Popup/Ok").GetComponent<Button> ().interactable = canViewAds;

		if (canViewAds) {
            print("PopupDoubleChoice TriggerShow !!");
		} else {
			AddUpCoin ();
		}

	}

	/// <summary>
	/// The callbacks are registered before ShowAd so that the ad result comes back to this screen.
	/// The event codes are 1 for pressed, 0 for skipped, -1 for award failed, -2 for show failed
	/// and 2 for success.
	/// </summary>
	public void OnDoubleOkButtonPressed ()
	{
        new EventLogData().SaveEventData(EventLogData.EventType.DoubleCoin, "1");

        PeldaraSDKHelper.OnVideoADAwardFailed = OnShowAdAwardFailed;
        PeldaraSDKHelper.OnShowFailed = OnShowAdFailed;  
        PeldaraSDKHelper.OnVideoADAwardSuccess = OnShowAdSuccess;
		PeldaraSDKHelper.ShowAd ();
	}

	public void OnDoubleSkipButtonPressed ()
	{
        new EventLogData().SaveEventData(EventLogData.EventType.DoubleCoin, "0");

		popupAnimator.SetTrigger("TriggerHide");
		resultAnimator.SetTrigger ("Trigger_GiveUpDoule");
	}

    private void OnShowAdAwardFailed()
    {
        DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"],
            LocalizationManager.dictionary["ad_award_failed_error"]);
        new EventLogData().SaveEventData(EventLogData.EventType.DoubleCoin, "-1");
    }

    private void OnShowAdFailed()
    {
        DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"],
            LocalizationManager.dictionary["ad_show_failed_error"]);
        new EventLogData().SaveEventData(EventLogData.EventType.DoubleCoin, "-2");
    }

    /// <summary>
    /// The balance is computed with the stage coins added and then credited, so TryShowNotify
    /// checks the balance as it will be after the credit.
    /// </summary>
    private void OnShowAdSuccess()
    {
        new EventLogData().SaveEventData(EventLogData.EventType.DoubleCoin, "2");

        popupAnimator.SetTrigger("TriggerHide");
		
		int currentCoin = Game.instance.getUserCoin () + Game.instance.stagePlayData.StageCoin;
		Game.instance.GiveFreeCoin (Game.instance.stagePlayData.StageCoin);
		TryShowNotify (currentCoin);
		resultAnimator.SetTrigger("Trigger_DoubleTheMoney");
	}

	/// <summary>
	/// Copies the counted wave string into the best field.
	/// </summary>
	public void SwitchBestWaveNumber ()
	{
		bestWave.text = currentNumString;
	}

	IEnumerator CatFeverCoroutine ()
	{
		yield return new WaitForSeconds(1.0f);
		resultAnimator.SetTrigger("Trigger_CatFever");
		StartCoroutine(PopupDoubleChoice());
	}

	/// <summary>
	/// Doubles the coin target that UpdateUI counts toward. The doubling branch only runs once the
	/// counting flag is false.
	/// </summary>
	void DoubleTheMoney ()
	{
		doubleMoneyFlag = true;
		tgtCoinNum *= 2;
	}
	
	public void EnablePanelButtons ()
	{
		// Finds active child buttons only and makes them all clickable.
		Button[] buttons = tr.GetComponentsInChildren<Button> ();

		foreach (Button button in buttons) {
			button.interactable = true;
		}
	}

	public void AddUpCoin ()
	{

		print ("AddUpCoin !!!!");
		
		// Hands the full coin target to the header counter.
		headerCoin.AddTargetNumber ((int)tgtCoinNum);

		if (!Game.instance.isWin)
			EnablePanelButtons ();

		// Reads a balance that already includes the credit from InitiateUI.
		int currentCoin = Game.instance.getUserCoin ();
		TryShowNotify (currentCoin);

	}
	
	/// <summary>
	/// The stage counters are cleared before the scene change so that the next run starts from
	/// zero.
	/// </summary>
	public void onOKButtonPressed ()
	{
		Game.instance.stagePlayData.StageCoin = 0;
		Game.instance.stagePlayData.StageScore = 0;
		Game.instance.stagePlayData.StageSoul = 0;
		Game.instance.stagePlayData.StageExp = 0;

		// The next scene opens on the home tab, and the flags below tell SceneManager which return
		// path to take.
		Game.instance.stagePlayData.nextTag = FooterScript.CurrentTag.HOME;
		TutorialLog.Save (TutorialLog.TutorialStepType.ClickResultOK, (Game.instance.endlessResult - 1).ToString ());
		PlayerPrefs.Save ();
        SceneManager.Instance.ChangeScene("StageSelectScene");
        Debug.Log("EndlessResultUI  backToHomeScene!!");
        SceneManager.Instance.backToHomeScene = true;
        if (Game.instance.IsTianTiChallenge())
        {
            SceneManager.Instance.TiantibackToHomeScene = true;
        }
        else
        {
            SceneManager.Instance.TiantibackToHomeScene = false;
        }
       
    }

    //分享
    void AuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        // Only logs the authorization outcome.
        if (state == ResponseState.Success)
        {
            print("authorize success !");
        } else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        } else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    /// <summary>
    /// On a successful share, logs the result and calls OnShare again.
    /// </summary>
    void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("share result :");
            OnShare();
            print(MiniJSON_U8.Json.Serialize(result));
        } else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        } else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    /// <summary>
    /// Only logs the user-info outcome.
    /// </summary>
    void GetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("get user info result :");
            print(MiniJSON_U8.Json.Serialize(result));
        } else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        } else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    /// <summary>
    /// Builds share content with the saved screenshot as the image and share type 4, then opens the
    /// platform list.
    /// </summary>
    void OnShare()
    {
        cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();
        content.SetText("CubeCat My Wave");

        content.SetImageUrl(GetScreenshotPath());
        content.SetTitle("CubeCat Share");
        content.SetTitleUrl("http://www.mob.com");
        content.SetSite("Mob-ShareSDK");
        content.SetSiteUrl("http://www.mob.com");
        content.SetUrl("http://www.mob.com");
        content.SetComment("test description");
        content.SetMusicUrl("");
        content.SetShareType(4);
        ssdk.ShowPlatformList(null, content, 100, 100);
        print("OnShare!!");
    }

    /// <summary>
    /// Sends share type 4 content straight to WeChat instead of showing the platform list.
    /// </summary>
    void ShareWX()
    {
        cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();
        content.SetText("this is a test string.");
        content.SetImageUrl("http://ww3.sinaimg.cn/mw690/be159dedgw1evgxdt9h3fj218g0xctod.jpg");
        content.SetTitle("CubeCat");
        content.SetUrl("http://qjsj.youzu.com/jycs/");

        //设定要分享到微信好友的类型，android只支持分享文字，网页和图片，ios下目前分享文字，网页，图片和音乐是官方支持的。
        content.SetShareType(4);

        ssdk.ShareContent(PlatformType.WeChat, content);
    }

    /// <summary>
    /// Shows an info dialog instead of starting a share.
    /// </summary>
    public void onShareButtonPressed()
    {
        DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["info_title"], "分享功能暂未开放");
    }

    /// <summary>
    /// Waits up to one second, checking twice, for the screenshot file. The callback runs only if
    /// the file exists, and nothing happens otherwise.
    /// </summary>
    IEnumerator WaitUntilFinishCapture (Action callback)
	{
		yield return new WaitForSeconds (0.5f);

		if (!File.Exists (GetScreenshotPath ()))
			yield return new WaitForSeconds (0.5f);		
		if (File.Exists (GetScreenshotPath ()))
			callback ();
	}

	public void onShopButtonPressed ()
	{
		// Enables raycasts on the ball panel, then registers the shop and builds its panels before
		// showing it.
		ballPanel.GetComponent<Animator>().transform.GetComponent<DUIRayIgnore> ().setRaycastLocationValid (true);
		ballPanel.GetComponent<BallSelectShopForResultScene> ().RegistShop ();
		ballPanel.GetComponent<BallSelectorPanelCtrlForResultScene> ().InitBallPanels ();
		ballPanelAnimator.SetTrigger ("TriggerShow");
		AudioManager.Instance.PlaySfx ("se_machine_move", -1, 1, 0, false);
	}

	public void onRankingButtonPressed ()
	{
		commonAnimator.SetTrigger ("Trigger_show_leaderboard");
	}
	
	/// <summary>
	/// The screenshot is stored in persistentDataPath under SCREENSHOT_NAME.
	/// </summary>
	string GetScreenshotPath ()
	{
		return Application.persistentDataPath + "/" + SCREENSHOT_NAME;
	}

	/// <summary>
	/// userCoin lets a caller pass the balance it expects, such as one that includes coins about to
	/// be credited. When it is null, the stored balance is read.
	/// </summary>
	public void TryShowNotify(int? userCoin = null)
	{
		// The plain sprite is set first, so the alert sprite disappears again once nothing is
		// affordable.
		shopBtn.image.sprite = AtlasManager.dictSprites["shopButton"];
		List<int>  foundBallList = Game.instance.getFoundBallIDList ();
		var ball = Game.instance.getCurrentBall();
		foreach (int ballID in foundBallList)
		{
			// Checks unbought found balls. The cost uses key "10" when the current ball has 10
			// stars and the default key otherwise, and the loop stops at the first affordable
			// match.
			if (!CatBallRepoController.instance.ballBuyStateDict[ballID])
			{
				int currentCoin = userCoin == null ? Game.instance.getUserCoin() : userCoin.Value;
				int cost =
					ball.star == 10
					? Config.Instance.catballCosts["10"].cost
					: Config.Instance.catballCosts[Config.CatballCosts.DefaultKey].cost;

				if (currentCoin >= cost)
				{
                    shopBtn.image.sprite = AtlasManager.dictSprites["shopButtonAlert"];
                    break;
                }
            }
        }
	}

    /// <summary>
    /// Turns the three boxes into 3 by 4 prize grids. For example, a box with 50 coins and one
    /// fragment becomes [coin 50, that fragment and its amount, vacant, vacant].
    /// </summary>
    public void GenerateAnimation(List<ResultTreasure> boxes)
    {
        var treasureCount = boxes.Count;
        // On a bad box count, it logs and returns before any grid is assigned. A box with more
        // than three fragments stops the fill after the new grids are already assigned.
        if (treasureCount != 3)
        {
            Debug.LogError("illegal box number:" + treasureCount);
            return;
        }
        prizeTypes = new PrizeType[3, 4];
        fragmentIDs = new int[3, 4];
        prizeNumbers = new int[3, 4];
        for (int boxI = 0; boxI < treasureCount; boxI++)
        {
            var box = boxes[boxI];
            var fragmentCount = box.fragments.Count;
            if (fragmentCount > 3)
            {
                Debug.LogError("illegal box number:" + fragmentCount);
                return;
            }
            //0-3 coin,frag1,frag2,frag3
            for (int prize = 0; prize < 4; prize++)
            {
                if (prize == 0)
                {
                    prizeTypes[boxI, prize] = PrizeType.coin;
                    fragmentIDs[boxI, prize] = 0;
                    prizeNumbers[boxI, prize] = box.Coin;
                }
                else if (prize <= fragmentCount)
                {
                    // Fragment order follows the key order of the dictionary enumeration.
                    var key = box.fragments.Keys.ElementAt(prize - 1);
                    prizeTypes[boxI, prize] = PrizeType.fragment;
                    fragmentIDs[boxI, prize] = box.fragments[key].fragmentId;
                    prizeNumbers[boxI, prize] = box.fragments[key].amount;
                }
                else
                {
                    prizeTypes[boxI, prize] = PrizeType.vacant;
                    fragmentIDs[boxI, prize] = 0;
                    prizeNumbers[boxI, prize] = 0;
                }
            }
        }
    }
}
