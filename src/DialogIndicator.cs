/*
 * Runs a single modal dialog that survives scene loads and that callers reach through the static
 * instance. Each Show method activates the panel and calls SetMode to pick which of five text
 * panels and which buttons are visible. It then fills the texts, fires the show animation and
 * stores the callbacks to run on close; every Show method except ShowRewardDialog also sets
 * Time.timeScale to 0. A button handler only records which button was pressed and fires the hide
 * animation. DialogCloseCallBack, which nothing in this class calls, then restores time, hides the
 * panel and runs the stored callback for that button, while the shop-and-ad dialogs also install a
 * refresher that Update runs every frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Only one instance is kept, because Awake destroys any later copy's GameObject, so stored
/// callbacks and clickedButton always live on the first one.
/// </summary>
public class DialogIndicator : MonoBehaviour
{
	/// <summary>
	/// Signature for every stored button callback; DialogCloseCallBack runs at most one per close
	/// and skips a null one.
	/// </summary>
	public delegate void DialogCloseDelegate();
	/// <summary>
	/// Signature for the per-frame refresher that Update calls while a shop-and-ad dialog has one
	/// set.
	/// </summary>
	public delegate void DialogAdRefreshDelegate();
	
	/// <summary>
	/// Null until the first DialogIndicator runs Awake, so callers that read it earlier get null.
	/// </summary>
	public static DialogIndicator instance{
		get{
			return _instance;
		}
	}
	private static DialogIndicator _instance;

	private Animator animator;
	private Text title, content;
	private Transform dialogFadeTran;
	private ScrollRect scrollRect;
	/// <summary>
	/// The five text panels; each mode in SetMode shows one of them and hides the other four.
	/// </summary>
	private Transform dialogText, dialogText2, dialogText3, dialogText4, dialogText5;
	/// <summary>
	/// Set by the no-enough dialogs just before showing, because their refresher lambdas read these
	/// fields on every frame.
	/// </summary>
	GameObject adButton;
	Transform adDesc;
	/// <summary>
	/// Written by the button handlers and read by DialogCloseCallBack to pick a callback; before
	/// any click it holds OK, the enum's zero value.
	/// </summary>
	private enum ClickedButton{
		OK,
		Yes,
		No,
		Shop,
		Ad
	};
	

	private Transform tr;
	private Text line1, line2, line3;

	private Image dialogImage;
    private Image dialogFooterImage1, dialogFooterImage2;

	/// <summary>
	/// rewardLine2 holds the amount and stays disabled until the reveal coroutine enables it.
	/// </summary>
	private Text rewardLine1, rewardLine2, rewardLine3;
	private Animator rewardAnimator;

    private ClickedButton clickedButton;
    /// <summary>
    /// Each slot keeps its delegate until a later Show method overwrites it.
    /// </summary>
    private DialogCloseDelegate dialogCallBack, dialogYesCallBack, dialogNoCallBack, dialogShopCallBack, dialogAdCallBack;
	private DialogAdRefreshDelegate dialogAdRefreshCallback;
    /// <summary>
    /// Starts at 1, so SetMode receives values 1 to 6, with NormalResultWithArrow as 6.
    /// </summary>
    private enum DialogMode{Normal = 1,NormalResult,YesNo,Reward,GotShopAndAd, NormalResultWithArrow};
    
    // Use this for initialization
    void Awake ()
	{
		// A second copy destroys itself and returns before touching _instance or caching anything.
		if (_instance != null) {
			MonoBehaviour.Destroy(gameObject);
			return;
		}
		
		// Together with the check above, this keeps one dialog for the whole run across scene
		// loads.
		DontDestroyOnLoad (gameObject);
		_instance = this;
		
        animator = GetComponent<Animator>();
        tr = transform;

		// Each FindChild path must exist; a missing child returns null and the chained
		// GetComponent throws, cutting Awake short after _instance is already set.
		title = tr.FindChild("DialogBg/TitleText").GetComponent<Text>();

        dialogFooterImage1 = tr.FindChild("DialogBg/DialogFooter1").GetComponent<Image>();
        dialogFooterImage2 = tr.FindChild("DialogBg/DialogFooter2").GetComponent<Image>();

		content = tr.FindChild("DialogBg/ScrollPanel/DialogText").GetComponent<Text>();

		line1 = tr.FindChild("DialogBg/ScrollPanel/DialogText2/Line1").GetComponent<Text>();
		line2 = tr.FindChild("DialogBg/ScrollPanel/DialogText2/Line2").GetComponent<Text>();
		line3 = tr.FindChild("DialogBg/ScrollPanel/DialogText2/Line3").GetComponent<Text>();

		rewardAnimator = tr.FindChild("DialogBg/ScrollPanel/DialogText3").GetComponent<Animator>();
		rewardLine1 = tr.FindChild("DialogBg/ScrollPanel/DialogText3/rewardText").GetComponent<Text>();
		rewardLine2 = tr.FindChild("DialogBg/ScrollPanel/DialogText3/rewardNumberText").GetComponent<Text>();
		rewardLine3 = tr.FindChild("DialogBg/ScrollPanel/DialogText3/rewardNameText").GetComponent<Text>();
		dialogImage = tr.FindChild("DialogBg/ScrollPanel/DialogText3/rewardImage").GetComponent<Image>();

		dialogFadeTran = tr.FindChild ("DialogFade").transform;

        scrollRect = tr.FindChild("DialogBg/ScrollPanel").GetComponent<ScrollRect>();

        dialogText  = tr.FindChild("DialogBg/ScrollPanel/DialogText");
        dialogText2 = tr.FindChild("DialogBg/ScrollPanel/DialogText2");
        dialogText3 = tr.FindChild("DialogBg/ScrollPanel/DialogText3");
        dialogText4 = tr.FindChild("DialogBg/ScrollPanel/DialogText4");
        dialogText5 = tr.FindChild("DialogBg/ScrollPanel/DialogText5");
		// The dialog starts hidden, and each Show method re-activates it through ActivePanel.
		DeactivePanel();
	}
    
    /// <summary>
    /// Resets the button labels, defaults to footer 1 with ButtonClose hidden, then shows one text
    /// panel and that mode's buttons. Example: mode 3 (YesNo) shows DialogText with Yes, No and
    /// their bases and hides OK. A value outside 1 to 6 applies only the defaults, leaving panels
    /// and buttons as the previous dialog set them.
    /// </summary>
    void SetMode(int mode){
        InitBaseText();
        dialogFooterImage1.gameObject.SetActive(true);
        dialogFooterImage2.gameObject.SetActive(false);
        tr.FindChild("DialogBg/ButtonClose").gameObject.SetActive(false);
        if (mode == (int)DialogMode.Normal)
        {
            dialogText.gameObject.SetActive(true);
            dialogText2.gameObject.SetActive(false);
            dialogText3.gameObject.SetActive(false);
            dialogText4.gameObject.SetActive(false);
            dialogText5.gameObject.SetActive(false);
            dialogImage.gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonOk").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonOkBase").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonYes").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNo").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonYesBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNoBase").gameObject.SetActive(false);
        }
        else if (mode == (int)DialogMode.NormalResult){
            dialogText2.gameObject.SetActive(true);
            dialogText.gameObject.SetActive(false);
            dialogText3.gameObject.SetActive(false);
            dialogText4.gameObject.SetActive(false);
            dialogText5.gameObject.SetActive(false);
            dialogImage.gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonOk").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonOkBase").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonYes").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNo").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonYesBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNoBase").gameObject.SetActive(false);
        }
        else if (mode == (int)DialogMode.YesNo){
            dialogText.gameObject.SetActive(true);
            dialogText2.gameObject.SetActive(false);
            dialogText3.gameObject.SetActive(false);
            dialogText4.gameObject.SetActive(false);
            dialogText5.gameObject.SetActive(false);
            dialogImage.gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonOk").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonOkBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonYes").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonNo").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonYesBase").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonNoBase").gameObject.SetActive(true);
        }
        else if (mode == (int)DialogMode.Reward){
            dialogText.gameObject.SetActive(false);
            dialogText2.gameObject.SetActive(false);
            dialogText3.gameObject.SetActive(true);
            dialogText4.gameObject.SetActive(false);
            dialogText5.gameObject.SetActive(false);
            dialogImage.gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonOk").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonOkBase").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonYes").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNo").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonYesBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNoBase").gameObject.SetActive(false);
        }
        else if (mode == (int)DialogMode.GotShopAndAd){
            dialogText.gameObject.SetActive(false);
            dialogText2.gameObject.SetActive(false);
            dialogText3.gameObject.SetActive(false);
            dialogText4.gameObject.SetActive(true);
            dialogText5.gameObject.SetActive(false);
            dialogImage.gameObject.SetActive(false);
            dialogFooterImage1.gameObject.SetActive(false);
            dialogFooterImage2.gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonOk").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonOkBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonYes").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNo").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonYesBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNoBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonClose").gameObject.SetActive(true);
        }
        else if (mode == (int)DialogMode.NormalResultWithArrow)
        {
            dialogText.gameObject.SetActive(false);
            dialogText2.gameObject.SetActive(false);
            dialogText3.gameObject.SetActive(false);
            dialogText4.gameObject.SetActive(false);
            dialogText5.gameObject.SetActive(true);
            dialogImage.gameObject.SetActive(false);
            dialogFooterImage1.gameObject.SetActive(false);
            dialogFooterImage2.gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonOk").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonOkBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonYes").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNo").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonYesBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNoBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonClose").gameObject.SetActive(true);
        }
    }

	void Start ()
	{
		
	}

	/// <summary>
	/// Update runs only while the GameObject is active and keeps running at timeScale 0, so the
	/// countdown refreshes while the game is paused.
	/// </summary>
	void Update(){
		if (dialogAdRefreshCallback != null) {
			dialogAdRefreshCallback ();
		}
	}

	/// <summary>
	/// Runs from SetMode on every show, so the labels follow the current language; the Yes buttons
	/// reuse the common_ok key.
	/// </summary>
	public void InitBaseText(){
		LocalizationManager.SetUITextContent(tr.FindChild("DialogBg/ButtonOk/Text").GetComponent<Text>(), "common_ok", 0, null);
		LocalizationManager.SetUITextContent(tr.FindChild("DialogBg/ButtonOkBase/Text").GetComponent<Text>(), "common_ok", 0, null);
        LocalizationManager.SetUITextContent(tr.FindChild("DialogBg/ButtonYes/Text").GetComponent<Text>(), "common_ok", 0, null);
        LocalizationManager.SetUITextContent(tr.FindChild("DialogBg/ButtonNo/Text").GetComponent<Text>(), "common_no", 0, null);
        LocalizationManager.SetUITextContent(tr.FindChild("DialogBg/ButtonYesBase/Text").GetComponent<Text>(), "common_ok", 0, null);
        LocalizationManager.SetUITextContent(tr.FindChild("DialogBg/ButtonNoBase/Text").GetComponent<Text>(), "common_no", 0, null);

        // Only under this one font name do the six labels get 0.6 line spacing; under any other
        // font their lineSpacing is left unchanged.
        if (LocalizationManager.GetFontName() == "GALACTIC VANGUARDIAN NCV")
        {
            tr.FindChild("DialogBg/ButtonOk/Text").GetComponent<Text>().lineSpacing = 0.6f;
            tr.FindChild("DialogBg/ButtonOkBase/Text").GetComponent<Text>().lineSpacing = 0.6f;
            tr.FindChild("DialogBg/ButtonYes/Text").GetComponent<Text>().lineSpacing = 0.6f;
            tr.FindChild("DialogBg/ButtonNo/Text").GetComponent<Text>().lineSpacing = 0.6f;
            tr.FindChild("DialogBg/ButtonYesBase/Text").GetComponent<Text>().lineSpacing = 0.6f;
            tr.FindChild("DialogBg/ButtonNoBase/Text").GetComponent<Text>().lineSpacing = 0.6f;
        }
    }

    /// <summary>
    /// Plain OK dialog; it does not touch the title or content, which callers set through
    /// SetDialogTitle and SetContent.
    /// </summary>
    public void ShowDialog(DialogCloseDelegate showResultFinished, bool endlessButtonActive = false)
    {
        ActivePanel();

        SetMode((int)DialogMode.Normal);

        // Scaled time stays at 0 until DialogCloseCallBack sets it back to 1.
        Time.timeScale = 0;
        PanelFading.Instance.SetAlpha(0);

        animator.SetTrigger("TriggerShow");
        dialogCallBack = showResultFinished;
        // A value of 1 scrolls the panel to the top, so a panel left scrolled by an earlier dialog
        // starts at its top.
        scrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// onNo is also stored as dialogCallBack, so a close through HideDialog, the OK path, runs onNo
    /// as well.
    /// </summary>
    public void ShowDialog(DialogCloseDelegate onYes, DialogCloseDelegate onNo, bool endlessButtonActive = false)
    {
        ActivePanel();

        SetMode((int)DialogMode.YesNo);

        Time.timeScale = 0;
        PanelFading.Instance.SetAlpha(0);

        animator.SetTrigger("TriggerShow");
        scrollRect.verticalNormalizedPosition= 1;

        dialogYesCallBack = onYes;
        dialogNoCallBack = onNo;
        dialogCallBack = onNo;
		
    }

	/// <summary>
	/// rewardName goes into rewardText and itemGot into rewardNameText, while the amount is written
	/// but kept hidden for the reveal.
	/// </summary>
	public void ShowRewardDialog(DialogCloseDelegate onGetReward, Sprite rewardIcon, int rewardNum, string itemGot, string rewardName)
	{
		ActivePanel ();

		SetMode((int)DialogMode.Reward);

		SetDialogTitle(LocalizationManager.dictionary["info_title"]);
		PanelFading.Instance.SetAlpha(0);
		// Trigger_End is fired only when the reward animator is still in rewardMove, before the
		// coroutine fires Trigger_Start half a second later.
		if (rewardAnimator.GetCurrentAnimatorStateInfo (0).IsName ("rewardMove")) {
			rewardAnimator.SetTrigger ("Trigger_End");
		}
		animator.SetTrigger ("TriggerShow");
		rewardLine1.text = rewardName;
		dialogImage.sprite = rewardIcon;
		rewardLine2.text = rewardNum.ToString ();
		rewardLine2.enabled = false;
		rewardLine3.text = itemGot;
		dialogCallBack = onGetReward;
		scrollRect.verticalNormalizedPosition = 1;

		StartCoroutine (RewardPanelCoroutine ());

		// ButtonOk stays non-interactable until RewardPanelCoroutine finishes, about one second of
		// real time later.
		tr.FindChild ("DialogBg/ButtonOk").GetComponent<Button> ().interactable = false;
	}

	/// <summary>
	/// At 0.5 s it starts the reward animation, and at 1.0 s it shows the amount and unlocks
	/// ButtonOk.
	/// </summary>
	IEnumerator RewardPanelCoroutine()
	{
		// The waits run in real time: this dialog does not set timeScale to 0, but time may already
		// be paused when it opens, and the reveal and the OK button still arrive.
		yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (0.5f));
		rewardAnimator.SetTrigger ("Trigger_Start");
		yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (0.5f));
		rewardLine2.enabled = true;

		tr.FindChild ("DialogBg/ButtonOk").GetComponent<Button> ().interactable = true;
	}

    public void ActivePanel()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Deactivating the GameObject also stops Update and any coroutine running on it, such as the
    /// reward reveal.
    /// </summary>
    public void DeactivePanel()
    {
        print("DeactivePanel");
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Button handlers only record the choice and start the hide animation, and the callback waits
    /// for DialogCloseCallBack; two clicks before then leave the last one recorded.
    /// </summary>
    public void HideDialog()
    {
        clickedButton = ClickedButton.OK;
        animator.SetTrigger ("TriggerHide");      
    }

    public void YesDialog()
    {
        clickedButton = ClickedButton.Yes;
        animator.SetTrigger("TriggerHide");
    }

    public void NoDialog()
    {
        clickedButton = ClickedButton.No;
        animator.SetTrigger("TriggerHide");
    }

    public void GotoShop()
    {
        clickedButton = ClickedButton.Shop;
        animator.SetTrigger("TriggerHide");
    }

    public void ViewAd()
    {
        clickedButton = ClickedButton.Ad;
        animator.SetTrigger("TriggerHide");
    }
    
    
    public void SetDialogTitle(string text){
		title.text = text;
	}
	
	public void SetContent(string text){
		// Turns each literal backslash followed by n into a line break, so stored text "a",
		// backslash, n, "b" shows as two lines, a and b.
		text = text.Replace("\\n", "\n");
		content.text = text;
	}

    public void DialogCloseCallBack()
    {
        // FindObjectOfType sees only active objects, so time stays at 0 only while an active
        // EndlessPopUpMenu exists.
        EndlessPopUpMenu endlessPopUpMenu = FindObjectOfType<EndlessPopUpMenu>();        
        if (!endlessPopUpMenu)
            Time.timeScale = 1; //回復遊戲

		// The panel is deactivated before the callback runs, so a callback that opens another
		// dialog re-activates it afterwards and that dialog stays shown.
		DeactivePanel ();
		// Cleared on every close, so the cooldown refresher from a shop-and-ad dialog never
		// outlives it. Other callbacks are not cleared and can carry over into the next dialog
		// that leaves them unset. Cleared before the callbacks, so a refresher that a callback
		// sets for a new dialog stays.
		dialogAdRefreshCallback = null;
		switch(clickedButton){
		case ClickedButton.OK:
			if(dialogCallBack != null){
				dialogCallBack();
			}
			break;
		case ClickedButton.Yes:
			if(dialogYesCallBack != null){
				dialogYesCallBack();
			}
			break;
		case ClickedButton.No:
			if(dialogNoCallBack != null){
				dialogNoCallBack();
			}
			break;
		case ClickedButton.Ad:
			if(dialogAdCallBack != null){
				dialogAdCallBack();
			}
			break;
		case ClickedButton.Shop:
			if(dialogShopCallBack != null){
				dialogShopCallBack();
			}
			break;
		}
    }

    /// <summary>
    /// ShowDialog(null) repeats the mode and pause steps, but SetMode only changes visibility and
    /// button labels, so the title and content set here remain; dialogCallBack becomes null, so OK
    /// runs nothing.
    /// </summary>
    public void ShowSimpleDialog(string title, string content)
    {
        Time.timeScale = 0;

        SetMode((int)DialogMode.Normal);
        SetDialogTitle(title);
        SetContent(content);
		ShowDialog(null);
    }

	/// <summary>
	/// Shop-and-ad layout on DialogText4 under the error title. AdDesc starts as the view-ad text,
	/// and a given refresher overwrites it and the ad button from the next Update on.
	/// </summary>
	public void ShowDialogWithShopAndAdOptions(string msg, DialogCloseDelegate callBack = null, DialogCloseDelegate shopCallBack = null, DialogCloseDelegate adCallBack = null, DialogAdRefreshDelegate adRefreshCallback = null)
	{
		ActivePanel();

		Time.timeScale = 0;

		SetMode((int)DialogMode.GotShopAndAd);
		PanelFading.Instance.SetAlpha(0);
		SetDialogTitle(LocalizationManager.dictionary["error_title"]);
		dialogText4.FindChild ("ShopDesc").GetComponent<Text> ().text = LocalizationManager.dictionary ["common_dialog_gotoshop"];
		dialogText4.FindChild ("AdDesc").GetComponent<Text> ().text = LocalizationManager.dictionary ["common_dialog_view_ad"];
		dialogText4.FindChild ("Line1").GetComponent<Text> ().text = msg;

		animator.SetTrigger("TriggerShow");
		dialogCallBack = callBack;
		dialogShopCallBack = shopCallBack;
		dialogAdCallBack = adCallBack;
		// A null refresher leaves the ad button's interactable state as the last dialog left it.
		dialogAdRefreshCallback = adRefreshCallback;
		scrollRect.verticalNormalizedPosition= 1;
	}

    /// <summary>
    /// Shows shop-only with error_13 when coin ads are off or no ad can be shown, otherwise shop
    /// plus ad with a cooldown refresher. Null shop and ad callbacks get defaults that open shop
    /// menu 2 and request the free coin ad.
    /// </summary>
    public void ShowNoEnoughRubyDialog(DialogCloseDelegate callBack = null, DialogCloseDelegate shopCallBack = null, DialogCloseDelegate adCallBack = null)
    {
        if (shopCallBack == null)
        {
            shopCallBack = delegate {  CoinShop.instance.ShowShopMenu(2); };
        }
        var isCouldShowAd = PeldaraSDKHelper.CouldShowAd();
		if (Config.Instance.IsAdOn("coin") == false || !isCouldShowAd){
            ShowDialogWithShopOption(LocalizationManager.dictionary["error_13"], string.Empty, callBack, shopCallBack);
            return;
		}

		// Cached before showing because the refresher lambda below reads these fields on every
		// frame.
		adButton = dialogText4.FindChild("AdBtn").gameObject;
		adDesc = dialogText4.FindChild("AdDesc");

		if (adCallBack == null)
		{
			adCallBack = delegate { HomeAdScript.instance.GetFreeCoinAds(); };
		}
			
		
		ShowDialogWithShopAndAdOptions(LocalizationManager.dictionary["error_13"], callBack, shopCallBack, adCallBack, delegate {
			int currentTimestamp = Common.GetCurrentTime();
			// Seconds left = last free-ad time + coin interval - now. Example: got at 1000,
			// interval 300, now 1200 gives 100, so the button is disabled and AdDesc shows 100
			// seconds formatted. At 1300 or later it clamps to 0, enables the button and shows the
			// view-ad text.
			int timeUntilFreeCoinAdsGot = Game.instance.playerData.freeCoinAdsGotTimestamp + Config.Instance.GetAdIntervalSeconds("coin") - currentTimestamp;
			Button btn = adButton.GetComponent<Button>();
			if (timeUntilFreeCoinAdsGot <= 0)
			{
				btn.interactable = true;
				timeUntilFreeCoinAdsGot = 0;
			}
			else
			{
				btn.interactable = false;
			}
			string newText = timeUntilFreeCoinAdsGot > 0 ? Common.FormatSecToTime(timeUntilFreeCoinAdsGot) : LocalizationManager.dictionary["common_dialog_view_ad"];
			adDesc.GetComponent<Text>().text = newText;
		});
    }

	/// <summary>
	/// Same flow as the ruby dialog with error_3 and shop menu 3; both read freeCoinAdsGotTimestamp
	/// and the coin interval, so they share one cooldown.
	/// </summary>
	public void ShowNoEnoughCoinDialog(DialogCloseDelegate callBack = null, DialogCloseDelegate shopCallBack = null, DialogCloseDelegate adCallBack = null)
	{
		if (shopCallBack == null)
		{
			shopCallBack = delegate {  CoinShop.instance.ShowShopMenu(3); };
		}
		var isCouldShowAd = PeldaraSDKHelper.CouldShowAd();
		if (Config.Instance.IsAdOn("coin") == false || !isCouldShowAd){
			ShowDialogWithShopOption(LocalizationManager.dictionary["error_3"], string.Empty, callBack, shopCallBack);
			return;
		}

		adButton = dialogText4.FindChild("AdBtn").gameObject;
		adDesc = dialogText4.FindChild("AdDesc");

		if (adCallBack == null)
		{
			adCallBack = delegate { HomeAdScript.instance.GetFreeCoinAds(); };
		}


		ShowDialogWithShopAndAdOptions(LocalizationManager.dictionary["error_3"], callBack, shopCallBack, adCallBack, delegate {
			int currentTimestamp = Common.GetCurrentTime();
			int timeUntilFreeCoinAdsGot = Game.instance.playerData.freeCoinAdsGotTimestamp + Config.Instance.GetAdIntervalSeconds("coin") - currentTimestamp;
			Button btn = adButton.GetComponent<Button>();
			if (timeUntilFreeCoinAdsGot <= 0)
			{
				btn.interactable = true;
				timeUntilFreeCoinAdsGot = 0;
			}
			else
			{
				btn.interactable = false;
			}
			string newText = timeUntilFreeCoinAdsGot > 0 ? Common.FormatSecToTime(timeUntilFreeCoinAdsGot) : LocalizationManager.dictionary["common_dialog_view_ad"];
			adDesc.GetComponent<Text>().text = newText;
		});
	}

    /// <summary>
    /// Checks only the stamina ad config, not ad availability, and adds no default callbacks, so a
    /// null shop or ad callback makes that choice run nothing on close.
    /// </summary>
    public void ShowNoEnoughStaminaDialog(DialogCloseDelegate callBack = null, DialogCloseDelegate shopCallBack = null, DialogCloseDelegate adCallBack = null)
    {
        if (Config.Instance.IsAdOn("stamina") == false)
        {
            ShowDialogWithShopOption(LocalizationManager.dictionary["error_8"], string.Empty, callBack, shopCallBack);
            return;
        }

		adButton = dialogText4.FindChild("AdBtn").gameObject;
		adDesc = dialogText4.FindChild("AdDesc");
		
		ShowDialogWithShopAndAdOptions(LocalizationManager.dictionary["error_8"], callBack, shopCallBack, adCallBack, delegate {
			int currentTimestamp = Common.GetCurrentTime();
			// Same countdown as the coin dialogs, taken from the stamina timestamp and interval.
			int timeUntilFreeStaminaAdsGot = Game.instance.playerData.freeStaminaAdsGotTimestamp + Config.Instance.GetAdIntervalSeconds("stamina") - currentTimestamp;
			if (timeUntilFreeStaminaAdsGot <= 0)
			{
				adButton.GetComponent<Button>().interactable = true;
				timeUntilFreeStaminaAdsGot = 0;
			}
			else
			{
				adButton.GetComponent<Button>().interactable = false;
			}
			string newText = timeUntilFreeStaminaAdsGot > 0 ? Common.FormatSecToTime(timeUntilFreeStaminaAdsGot) : LocalizationManager.dictionary["common_dialog_view_ad"];
			adDesc.GetComponent<Text>().text = newText;
		});
    }

    /// <summary>
    /// Shop-only layout on DialogText5 with two message lines; the no-enough fallbacks pass an
    /// empty second line.
    /// </summary>
    public void ShowDialogWithShopOption(string msgLine1, string msgLine2, DialogCloseDelegate callBack = null, DialogCloseDelegate shopCallBack = null)
    {
        ActivePanel();

        Time.timeScale = 0;
        SetMode((int)DialogMode.NormalResultWithArrow);
        PanelFading.Instance.SetAlpha(0);
		SetDialogTitle (LocalizationManager.dictionary ["error_title"]);
		dialogText5.FindChild ("ShopDesc").GetComponent<Text> ().text = LocalizationManager.dictionary ["common_dialog_gotoshop"];
		dialogText5.FindChild ("Line1").GetComponent<Text> ().text = msgLine1;
		dialogText5.FindChild ("Line2").GetComponent<Text> ().text = msgLine2;


		animator.SetTrigger ("TriggerShow");

        dialogCallBack = callBack;

        dialogShopCallBack = shopCallBack;

        scrollRect.verticalNormalizedPosition = 1;
    }

    public void ShowNoEnoughFragmentDialog(DialogCloseDelegate callBack = null, DialogCloseDelegate shopCallBack = null)
    {
        ShowDialogWithShopOption(LocalizationManager.dictionary["error_10"], LocalizationManager.dictionary["error_16"], callBack, shopCallBack);

        // Runs after the dialog is already shown, and hides a tutorial only if one is showing.
        if (TutorialManager.Instance.IsShowingTutorial)
        {
            TutorialManager.Instance.Hide();
        }
    }

	public void ShowThreeLineDialog(DialogCloseDelegate showResultFinished, string title, string line1, string line2, string line3)
	{
		ActivePanel();

		Time.timeScale = 0;            
		SetMode((int)DialogMode.NormalResult);

		PanelFading.Instance.SetAlpha(0);
		SetDialogTitle (title);
		// The this prefix is required because the parameters line1 to line3 shadow the Text fields
		// of the same names.
		this.line1.text = line1;
		this.line2.text = line2;
		this.line3.text = line3;

		animator.SetTrigger ("TriggerShow");
		dialogCallBack = showResultFinished;
		scrollRect.verticalNormalizedPosition = 1;
	}
    
}
