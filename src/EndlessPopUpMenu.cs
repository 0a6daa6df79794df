/*
 * Runs the continue pop-up shown when an endless run ends by timeout or by death, and lets the
 * player keep playing by watching a rewarded ad, using a held item or spending rubies. Awake
 * caches the child widgets by path. Start fills the wave scores and builds a hidden coin shop one
 * frame later. SetIfIsTimeoutOrDie must run before any button is pressed, because it picks the
 * mode and wires each button's listener. Each item or ruby path waits half a real second, spends
 * the resource, resumes the stage, logs the event, stamps the one-play save and lowers the pop-up;
 * Exit instead logs the loss and leaves the stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;

public class EndlessPopUpMenu : MonoBehaviour
{
	/// <summary>
	/// Header counter whose type and value SetIfIsTimeoutOrDie switches between rubies, revive
	/// items and time-revive items; the use and purchase methods refresh it.
	/// </summary>
	public HeaderCoinIndicator currentHasIndicator;

	private Transform tr;

	private Animator animator;

	private Text scoreText;

	private Text bestScoreText;

	private Image adButtonImg;

	private Image coinButtonImg;

	private Text adButtonText;

	private Text coinText;

	private Text titleText;

	private Image itemButtonImg;

	private Text itemText;

	private Text itemTextDesc;

	private Text itemTextDesc2;

	private Text itemMinusText;

	private Text itemProText;

	public Sprite reviveItemSprite;

	public Sprite addTimeItemSprite;

	public Sprite useRubySprite;

	private Image itemIcon;

	private Button itemButton;

	private Button adButton;

	private Image itemBigIcon;

	public Sprite addTimeItemIcon;

	public Sprite reviveItemIcon;

	public GameObject shopUIPref;

	/// <summary>
	/// Mode from the last SetIfIsTimeoutOrDie call: true is add-time, false is revive.
	/// OnBuyRubySucc reads it to pick which ruby path to retry.
	/// </summary>
	private bool m_isTimeOut;

	/// <summary>
	/// Created once by InitShop and parked off screen at x 5000; ShowShop moves it into view.
	/// </summary>
	private CoinShop coinShop;

	private Color textColor = new Color(0.101960786f, 1f, 1f, 1f);

	private Color textColorGrey = new Color(0.003921569f, 0.50980395f, 0.5411765f, 1f);

	public int coin = 1000;

	private enum ReviveType
	{
		ReviveByItem,
		ReviveByRuby,
		AddTimeByItem,
		AddTimeByRuby,
		ReviveByViewAd,
		AddTimeByViewAd
	}

	/// <summary>
	/// Every lookup depends on the prefab hierarchy: a renamed or moved child makes FindChild
	/// return null and the GetComponent call throws. The animator runs on unscaled time so its
	/// triggers still play while Time.timeScale is 0, which OnBuyRubySucc sets.
	/// </summary>
	private void Awake()
	{
		this.tr = base.transform;
		// Puts the pop-up at its parent's origin whatever its prefab position.
		base.transform.localPosition = Vector3.zero;
		this.animator = base.GetComponent<Animator>();
		this.animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		this.scoreText = this.tr.FindChild("Base/Result/Current").GetComponent<Text>();
		this.bestScoreText = this.tr.FindChild("Base/Result/Best").GetComponent<Text>();
		this.titleText = this.tr.FindChild("Base/Text").GetComponent<Text>();
		this.adButtonImg = this.tr.FindChild("Base/Ad").GetComponent<Image>();
		this.adButton = this.tr.FindChild("Base/Ad").GetComponent<Button>();
		this.adButtonText = this.tr.FindChild("Base/Ad/Text").GetComponent<Text>();
		this.coinButtonImg = this.tr.FindChild("Base/Coin").GetComponent<Image>();
		this.coinText = this.tr.FindChild("Base/Coin/Text").GetComponent<Text>();
		this.itemIcon = this.tr.FindChild("Base/Item").GetComponent<Image>();
		this.itemButton = this.tr.FindChild("Base/Item").GetComponent<Button>();
		this.itemBigIcon = this.tr.FindChild("Base/icon").GetComponent<Image>();
		this.itemButtonImg = this.tr.FindChild("Base/Item").GetComponent<Image>();
		this.itemText = this.tr.FindChild("Base/Item/Text").GetComponent<Text>();
		this.itemTextDesc = this.tr.FindChild("Base/Item/TextDesc").GetComponent<Text>();
		this.itemTextDesc2 = this.tr.FindChild("Base/Item/TextDesc2").GetComponent<Text>();
		this.itemMinusText = this.tr.FindChild("Base/Item/MinusText").GetComponent<Text>();
		this.itemProText = this.tr.FindChild("Base/Item/ProText").GetComponent<Text>();
	this.itemMinusText.gameObject.SetActive(true);
		// Default texts; SetIfIsTimeoutOrDie later overwrites itemTextDesc2 for the chosen mode.
		this.itemTextDesc.text = LocalizationManager.dictionary["item_left"];
		this.itemTextDesc2.text = LocalizationManager.dictionary["use_item_to_revive"];
	}

	private void OnDestroy()
	{
	}

	private void Start()
	{
		this.UpdateWaveInfo();
		// The shop is built in a coroutine, so it does not exist yet when Start returns.
		base.StartCoroutine(this.InitShop());
	}

	/// <summary>
	/// Current shows the saved wave count, or 0 when stageSaveData is null; best shows stageCleared
	/// for the current catId. For example, waveCnt 7 and stageCleared 12 display "7" and "12".
	/// </summary>
	public void UpdateWaveInfo()
	{
		int num = Game.instance.playerData.stageCleared[Game.instance.playerData.catId];
		int num2 = 0;
		if (Game.instance.stageSaveData != null)
		{
			num2 = Game.instance.stageSaveData.waveCnt;
		}
		this.scoreText.text = num2.ToString();
		this.bestScoreText.text = num.ToString();
	}

	public void AdSelected()
	{
	}

	public void CoinSelected()
	{
	}

	public void ItemSelected()
	{
	}

	private void Update()
	{
	}

	public void SetResult(bool isWin)
	{
	}

	/// <summary>
	/// The ad button's state comes from PeldaraSDKHelper.CouldShowAd in both modes and is applied
	/// at the end. The item button uses the held item when its count is above zero and falls back
	/// to rubies otherwise. RemoveAllListeners before each AddListener keeps repeated calls from
	/// stacking handlers on one button.
	/// </summary>
	public void SetIfIsTimeoutOrDie(bool isTimeout)
	{
		bool active = true;
		this.m_isTimeOut = isTimeout;
		if (isTimeout)
		{
			active = PeldaraSDKHelper.CouldShowAd();
			this.titleText.text = LocalizationManager.dictionary["ingame_continue_title"];
		// With add-time ads turned off in config, the item button is centred at x 0 with y and z
		// kept, and the ad button is hidden.
		if (Config.Instance.IsAdOn("addtime"))
		{
		this.adButtonText.text = LocalizationManager.dictionary["view_ad_to_add_time"];
		this.adButton.onClick.RemoveAllListeners();
		this.adButton.onClick.AddListener(new UnityEngine.Events.UnityAction(AddTimeByViewAd));
		}else{
		this.tr.FindChild("Base/Item").localPosition = new Vector3(0,this.tr.FindChild("Base/Item").localPosition.y,this.tr.FindChild("Base/Item").localPosition.z);
		this.adButton.gameObject.SetActive(false);
		}
			this.itemBigIcon.sprite = addTimeItemIcon;
			// The big icon gets a per-mode size: 151 by 180 for add-time, 250 by 161 for revive.
			this.itemBigIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(151f, 180f);
			this.itemIcon.sprite = addTimeItemSprite;
			// A count of zero or less switches to the ruby path. The minus label then shows the
			// ruby price, so a GetAddTimesRuby of 5 reads "-5".
			if (Game.instance.getUserTimeReviveCount() <= 0)
			{
				MonoBehaviour.print("getUserTimeReviveCount:" + Game.instance.getUserTimeReviveCount());
				this.itemIcon.sprite = useRubySprite;
				this.itemButton.onClick.RemoveAllListeners();
				this.itemButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.UseRubyToAddTime));
				this.currentHasIndicator.indicatorType = HeaderCoinIndicator.IndicatorType.Ruby;
				this.currentHasIndicator.Set(Game.instance.getUserRuby());
				this.itemText.text = Game.instance.getUserTimeReviveCount().ToString();
				this.itemTextDesc2.text = LocalizationManager.dictionary["use_ruby_to_add_time"];
					this.itemMinusText.text = "-" + CoinShop.GetAddTimesRuby();
			}
			else
			{
				this.itemButton.onClick.RemoveAllListeners();
				this.itemButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.UseItemToAddTime));
				this.itemText.text = Game.instance.getUserTimeReviveCount().ToString();
				this.currentHasIndicator.indicatorType = HeaderCoinIndicator.IndicatorType.TimeRevive;
				this.currentHasIndicator.Set(Game.instance.getUserTimeReviveCount());
				this.itemTextDesc2.text = LocalizationManager.dictionary["use_item_to_add_time"];
				this.itemMinusText.text = "-1";
			}
			// After either branch, both labels show the held time-revive count, which overwrites
			// the itemText set inside the branch.
			this.itemProText.text = Game.instance.getUserTimeReviveCount().ToString();
			this.itemText.text = Game.instance.getUserTimeReviveCount().ToString();
		}
		else
		{
			active = PeldaraSDKHelper.CouldShowAd();
			this.titleText.text = LocalizationManager.dictionary["ingame_revive_title"];
		if (Config.Instance.IsAdOn("revive"))
		{
		this.adButtonText.text = LocalizationManager.dictionary["view_ad_to_revive"];
		this.adButton.onClick.RemoveAllListeners();
		this.adButton.onClick.AddListener(new UnityEngine.Events.UnityAction(ReviveByViewAd));
		}else{
		this.tr.FindChild("Base/Item").localPosition = new Vector3(0,this.tr.FindChild("Base/Item").localPosition.y,this.tr.FindChild("Base/Item").localPosition.z);
		this.adButton.gameObject.SetActive(false);
		}
			this.itemBigIcon.sprite = reviveItemIcon;
			this.itemBigIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(250f, 161f);
			// Revive mode starts with the ruby icon; only the item branch below swaps in
			// reviveItemSprite.
			this.itemIcon.sprite = useRubySprite;
			// Both branches keep the use_item_to_revive description key; only the listener,
			// indicator type and minus label differ.
			if (Game.instance.getUserRevive() <= 0)
			{
				this.itemButton.onClick.RemoveAllListeners();
				this.itemButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.UseRubyToRevive));
				this.currentHasIndicator.indicatorType = HeaderCoinIndicator.IndicatorType.Ruby;
				this.currentHasIndicator.Set(Game.instance.getUserRuby());
				this.itemText.text = Game.instance.getUserRevive().ToString();
				this.itemTextDesc2.text = LocalizationManager.dictionary["use_item_to_revive"];
					this.itemMinusText.text = "-" + CoinShop.GetReviveTimesRuby();
			}
			else
			{
				this.itemIcon.sprite = reviveItemSprite;
				this.itemText.text = Game.instance.getUserRevive().ToString();
				this.itemButton.onClick.RemoveAllListeners();
				this.itemButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.UseItemToRevive));
				this.currentHasIndicator.indicatorType = HeaderCoinIndicator.IndicatorType.Revive;
				this.currentHasIndicator.Set(Game.instance.getUserRevive());
				this.itemTextDesc2.text = LocalizationManager.dictionary["use_item_to_revive"];
				this.itemMinusText.text = "-1";
			}
			this.itemProText.text = Game.instance.getUserRevive().ToString();
		}
		// Applies the ad availability computed in either mode to both the Button and its
		// BtnOpenClose.
		this.tr.FindChild("Base/Ad").GetComponent<Button>().interactable = active;
		this.tr.FindChild("Base/Ad").GetComponent<BtnOpenClose>().ActiveBtn = active;
	}

	/// <summary>
	/// Runs on every PopUp: hides and disables the coin button and makes the item button clickable
	/// again.
	/// </summary>
	public void InitPopUp()
	{
		this.tr.FindChild("Base/Coin").GetComponent<Button>().interactable = false;
		this.tr.FindChild("Base/Coin").gameObject.SetActive(false);
		this.tr.FindChild("Base/Item").GetComponent<Button>().interactable = true;
	}

	/// <summary>
	/// Scores and buttons are reset before the Trigger_Up animation, so the pop-up rises showing
	/// current values.
	/// </summary>
	public void PopUp()
	{
		this.UpdateWaveInfo();
		this.InitPopUp();
		this.animator.SetTrigger("Trigger_Up");
	}

	public void Exit()
	{
		this.animator.SetTrigger("Trigger_Down");
		// The outcome is decided at exit time: remaining time of zero or less counts as a timeout,
		// anything else as a loss.
		base.StartCoroutine(this.ExitCoroutine(2f, TimeIndicator.Instance.GetCurrentTime() <= 0f));
	}

	/// <summary>
	/// Waits in real seconds so it works while the game is paused. The total delay is split into
	/// 0.3 seconds before the banner and the rest before ExitGame; with time 2 that is 0.3 and then
	/// 1.7. isTimeout is set to true on both outcomes.
	/// </summary>
	private IEnumerator ExitCoroutine(float time, bool isTimeOut)
	{
		yield return base.StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.3f));
		ResultBanner.Instance.Show((!isTimeOut) ? ResultBanner.ShowType.Lose : ResultBanner.ShowType.TimeOut);
		if (isTimeOut)
		{
			StageManager.Instance.SaveWaveLog(WaveLogData.ResultCode.TimeOut);
			Game.instance.SaveOnePlayDataToLog(false, WaveLogData.ResultCode.TimeOut);
		}
		else
		{
			StageManager.Instance.SaveWaveLog(WaveLogData.ResultCode.Lose);
			Game.instance.SaveOnePlayDataToLog(false, WaveLogData.ResultCode.Lose);
		}
		Game.instance.isTimeout = true;
		yield return base.StartCoroutine(CoroutineUtil.WaitForRealSeconds(time - 0.3f));
		StageManager.Instance.ExitGame(false);
		yield break;
	}

	private IEnumerator InitShop()
	{
		// Delays creation by one frame after Start.
		yield return 0;
		if (this.coinShop == null)
		{
			GameObject go = UnityEngine.Object.Instantiate(this.shopUIPref) as GameObject;
			this.coinShop = go.GetComponent<CoinShop>();
			this.coinShop.transform.SetParent(base.transform.parent);
			this.coinShop.transform.localScale = Vector3.one;
			this.coinShop.transform.localRotation = Quaternion.identity;
			this.coinShop.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(5000f, -40f, 0f);
			// After SetParent the shop is the last child; index childCount - 2 makes it second to
			// last, so only the sibling that moves to last draws over it.
			this.coinShop.transform.SetSiblingIndex(base.transform.parent.childCount - 2);
		}
	}

	/// <summary>
	/// Needs InitShop to have finished, since coinShop is only assigned there. Showing means moving
	/// the shop from x 5000 to x 0.
	/// </summary>
	private void ShowShop()
	{
		this.coinShop.gameObject.SetActive(true);
		this.coinShop.ShowShopMenu(2, -1);
		this.coinShop.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -40f, 0f);
	}

	/// <summary>
	/// Registered as OnPurchaseSucceed by the ruby paths. Retries the ruby continue for the current
	/// mode only if the new balance covers its price, and hides the shop only then. Either way it
	/// sets Time.timeScale to 0 so the game stays paused.
	/// </summary>
	private void OnBuyRubySucc()
	{
		if (!this.m_isTimeOut)
		{
			if (Game.instance.getUserRuby() >= CoinShop.GetReviveTimesRuby())
			{
				this.UseRubyToRevive();
				this.coinShop.gameObject.SetActive(false);
				MonoBehaviour.print("哈哈 " + "ShopItemAssets.PRICE_TIME_REVIVE_PACK_0:" + ShopItemAssets.PRICE_TIME_REVIVE_PACK_0 + "  cur ruby:" + Game.instance.getUserRuby());
			}
		}
		else if (Game.instance.getUserRuby() >= CoinShop.GetAddTimesRuby())
		{
			this.UseRubyToAddTime();
			this.coinShop.gameObject.SetActive(false);
		}
		Time.timeScale = 0f;
	}

	/// <summary>
	/// Short of rubies, it logs a shop visit, registers OnBuyRubySucc and opens the shop. Otherwise
	/// it clears the purchase callback and starts WaitToReviveByRuby. That coroutine yields before
	/// spending, so the inventory calls below run first and the ruby spend follows 0.5 seconds
	/// later.
	/// </summary>
	public void UseRubyToRevive()
	{
		MonoBehaviour.print("UseRubyToRevive!!!!!!!");
		if (Game.instance.getUserRuby() < CoinShop.GetReviveTimesRuby())
		{
				EventLog.Save(EventLog.EventType.ShopBuy, "11");
			PeldaraSDKHelper.OnPurchaseSucceed = new Action(this.OnBuyRubySucc);
			this.ShowShop();
		}
		else
		{
			PeldaraSDKHelper.OnPurchaseSucceed = null;
			this.currentHasIndicator.Set(Game.instance.getUserRuby());
			base.StartCoroutine(this.WaitToReviveByRuby(0.5f));
			StoreInventory.GiveItem("11", ShopItemAssets.PRICE_TIME_REVIVE_PACK_0);
			StoreInventory.TakeItem("11", CoinShop.GetReviveTimesRuby());
		}
	}

	/// <summary>
	/// Mirrors UseRubyToRevive with item id "12". Here the shop-buy event is logged on every call,
	/// not only when rubies are short.
	/// </summary>
	public void UseRubyToAddTime()
	{
		EventLog.Save(EventLog.EventType.ShopBuy, "12");
		if (Game.instance.getUserRuby() < CoinShop.GetAddTimesRuby())
		{
			PeldaraSDKHelper.OnPurchaseSucceed = new Action(this.OnBuyRubySucc);
			this.ShowShop();
		}
		else
		{
			PeldaraSDKHelper.OnPurchaseSucceed = null;
			this.currentHasIndicator.Set(Game.instance.getUserRuby());
			base.StartCoroutine(this.WaitToAddTimeByRuby(0.5f));
			StoreInventory.GiveItem("12", ShopItemAssets.PRICE_TIME_REVIVE_PACK_0);
			StoreInventory.TakeItem("12", CoinShop.GetAddTimesRuby());
		}
	}
	/// <summary>
	/// Restores normal time before the ruby add-time coroutine runs.
	/// </summary>
	public void OnPurchaseAddtimeSucceed()
	{
		 Time.timeScale = 1f;
		 base.StartCoroutine(this.WaitToAddTimeByRuby(0.5f));
	}
	/// <summary>
	/// Restores normal time before the ruby revive coroutine runs.
	/// </summary>
	public void OnPurchaseReviveSucceed()
	{
		 Time.timeScale = 1f;
		 base.StartCoroutine(this.WaitToReviveByRuby(0.5f));
	}

	/// <summary>
	/// Refreshes the indicator with the current count; the count drops only when the coroutine
	/// spends the item 0.5 seconds later.
	/// </summary>
	public void UseItemToAddTime()
	{
		this.currentHasIndicator.Set(Game.instance.getUserTimeReviveCount());
		base.StartCoroutine(this.WaitToAddTimeByItem(0.5f));
	}

	public void UseItemToRevive()
	{
		this.currentHasIndicator.Set(Game.instance.getUserRevive());
		base.StartCoroutine(this.WaitToReviveByItem(0.5f));
	}

	/// <summary>
	/// Every store error shows the same generic dialog; errorCode does not reach the message.
	/// </summary>
	public virtual void OnStoreUnexpectedStoreError(int errorCode)
	{
		DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["unexpected_error"]);
	}

	public void OnStoreMarketPurchaseCancelled(PurchasableVirtualItem pvi)
	{
	}

	/// <summary>
	/// For "11", adds RUBY_NUM_RUBY_PACK_4 to playerData.item[4], saves and starts a ruby revive.
	/// For "12", it does the same with pack 5 and starts a ruby add-time. Other ids are only
	/// logged. The event-log upload is attempted for every id.
	/// </summary>
	public void OnStoreMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
	{
		EventLog.Save(EventLog.EventType.ShopBuySuccess, pvi.ItemId);
		if (pvi.ItemId.CompareTo("11") == 0)
		{
			Game.instance.playerData.item[4] += ShopItemAssets.RUBY_NUM_RUBY_PACK_4;
			Game.instance.saveLocalUserData();
			new EventLogData().SaveEventData(EventLogData.EventType.BuyRuby, pvi.ItemId);
			// The indicator first gets the pack amount through the two-argument Set, then right
			// away the pack minus the price; a pack of 30 and a price of 10 leaves 20 shown.
			this.currentHasIndicator.Set(ShopItemAssets.RUBY_NUM_RUBY_PACK_4, ShopItemAssets.RUBY_NUM_RUBY_PACK_4);
			this.currentHasIndicator.Set(ShopItemAssets.RUBY_NUM_RUBY_PACK_4 - ShopItemAssets.PRICE_REVIVE_PACK_0);
			base.StartCoroutine(this.WaitToReviveByRuby(0.5f));
		}
		else if (pvi.ItemId.CompareTo("12") == 0)
		{
			Game.instance.playerData.item[4] += ShopItemAssets.RUBY_NUM_RUBY_PACK_5;
			Game.instance.saveLocalUserData();
			new EventLogData().SaveEventData(EventLogData.EventType.BuyRevive, pvi.ItemId);
			this.currentHasIndicator.Set(ShopItemAssets.RUBY_NUM_RUBY_PACK_5, ShopItemAssets.RUBY_NUM_RUBY_PACK_5);
			this.currentHasIndicator.Set(ShopItemAssets.RUBY_NUM_RUBY_PACK_5 - ShopItemAssets.PRICE_TIME_REVIVE_PACK_0);
			base.StartCoroutine(this.WaitToAddTimeByRuby(0.5f));
		}
		Game.instance.logUploader.TryToUploadEventLog();
	}

	/// <summary>
	/// When spendUserRevive(1) fails the coroutine ends early: no revive, no logging, and the
	/// pop-up stays open.
	/// </summary>
	private IEnumerator WaitToReviveByItem(float seconds)
	{
		yield return base.StartCoroutine(CoroutineUtil.WaitForRealSeconds(seconds));
		if (!Game.instance.spendUserRevive(1))
		{
			yield break;
		}
		StageManager.Instance.ReviveByItem();
		new EventLogData().SaveEventData(EventLogData.EventType.ReviveByItem, StageManager.Instance.waveCnt.ToString());
		EventLog.Save(EventLog.EventType.DieRevive, EventLog.DieRevive.Item.ToString());
		// Reloads the one-play save before stamping it; when none exists the stamp is skipped, but
		// the revive has already happened.
		Game.instance.LoadOnePlayData();
		if (Game.instance.onePlaySaveData != null)
		{
			Game.instance.onePlaySaveData.continueTime = Common.GetNowTimeSecondsSince1970();
			Game.instance.onePlaySaveData.continueWave = StageManager.Instance.waveCnt;
			// continueType records the path taken: 0 for an item revive, 1 for a ruby revive, 2
			// for an item add-time, 3 for a ruby add-time, 4 for an ad revive and 5 for an ad
			// add-time.
			Game.instance.onePlaySaveData.continueType = 0;
			Game.instance.SaveOnePlayData();
		}
		this.animator.SetTrigger("Trigger_Down");
		yield break;
	}

	/// <summary>
	/// Spends PRICE_REVIVE_PACK_0 rubies, then follows the same revive, log and stamp sequence as
	/// the item path with continueType 1.
	/// </summary>
	private IEnumerator WaitToReviveByRuby(float seconds)
	{
		yield return base.StartCoroutine(CoroutineUtil.WaitForRealSeconds(seconds));
		if (!Game.instance.spendRuby(ShopItemAssets.PRICE_REVIVE_PACK_0))
		{
			yield break;
		}
		StageManager.Instance.ReviveByItem();
		new EventLogData().SaveEventData(EventLogData.EventType.ReviveByItem, StageManager.Instance.waveCnt.ToString());
		EventLog.Save(EventLog.EventType.DieRevive, EventLog.DieRevive.Ruby.ToString());
		Game.instance.LoadOnePlayData();
		if (Game.instance.onePlaySaveData != null)
		{
			Game.instance.onePlaySaveData.continueTime = Common.GetNowTimeSecondsSince1970();
			Game.instance.onePlaySaveData.continueWave = StageManager.Instance.waveCnt;
			Game.instance.onePlaySaveData.continueType = 1;
			Game.instance.SaveOnePlayData();
		}
		this.animator.SetTrigger("Trigger_Down");
		yield break;
	}

	/// <summary>
	/// Spends one time-revive item, then resumes through AddTimeByItem and stamps continueType 2;
	/// it ends early if the spend fails.
	/// </summary>
	private IEnumerator WaitToAddTimeByItem(float seconds)
	{
		yield return base.StartCoroutine(CoroutineUtil.WaitForRealSeconds(seconds));
		if (!Game.instance.spendUserTimeRevive(1))
		{
			yield break;
		}
		StageManager.Instance.AddTimeByItem();
		new EventLogData().SaveEventData(EventLogData.EventType.AddTimeByItem, StageManager.Instance.waveCnt.ToString());
		EventLog.Save(EventLog.EventType.TimeoutRevive, EventLog.TimeoutRevive.Item.ToString());
		Game.instance.LoadOnePlayData();
		if (Game.instance.onePlaySaveData != null)
		{
			Game.instance.onePlaySaveData.continueTime = Common.GetNowTimeSecondsSince1970();
			Game.instance.onePlaySaveData.continueWave = StageManager.Instance.waveCnt;
			Game.instance.onePlaySaveData.continueType = 2;
			Game.instance.SaveOnePlayData();
		}
		this.animator.SetTrigger("Trigger_Down");
		yield break;
	}

	/// <summary>
	/// Spends PRICE_TIME_REVIVE_PACK_0 rubies; on success it resumes through the same AddTimeByItem
	/// call as the item path.
	/// </summary>
	private IEnumerator WaitToAddTimeByRuby(float seconds)
	{
		yield return base.StartCoroutine(CoroutineUtil.WaitForRealSeconds(seconds));
		if (!Game.instance.spendRuby(ShopItemAssets.PRICE_TIME_REVIVE_PACK_0))
		{
			yield break;
		}
		StageManager.Instance.AddTimeByItem();
		EventLog.Save(EventLog.EventType.TimeoutRevive, EventLog.TimeoutRevive.Ruby.ToString());
		new EventLogData().SaveEventData(EventLogData.EventType.AddTimeByItem, StageManager.Instance.waveCnt.ToString());
		Game.instance.LoadOnePlayData();
		if (Game.instance.onePlaySaveData != null)
		{
			Game.instance.onePlaySaveData.continueTime = Common.GetNowTimeSecondsSince1970();
			Game.instance.onePlaySaveData.continueWave = StageManager.Instance.waveCnt;
			Game.instance.onePlaySaveData.continueType = 3;
			Game.instance.SaveOnePlayData();
		}
		this.animator.SetTrigger("Trigger_Down");
		yield break;
	}

	/// <summary>
	/// Both callbacks are assigned with =, replacing any handlers an earlier request left, and they
	/// must be set before ShowAd.
	/// </summary>
	public void ReviveByViewAd()
	{
		PeldaraSDKHelper.OnVideoADAwardSuccess = new Action(this.OnShowAdSuccessToRevive);
		PeldaraSDKHelper.OnVideoADAwardFailed = new Action(this.OnShowAdAwardFailed);
		PeldaraSDKHelper.ShowAd();
	}

	public void AddTimeByViewAd()
	{
		PeldaraSDKHelper.OnVideoADAwardSuccess = new Action(this.OnShowAdSuccessToAddTime);
		PeldaraSDKHelper.OnVideoADAwardFailed = new Action(this.OnShowAdAwardFailed);
		PeldaraSDKHelper.ShowAd();
	}

	/// <summary>
	/// No resource is spent; it calls StageManager.Revive rather than ReviveByItem and stamps
	/// continueType 4.
	/// </summary>
	private void OnShowAdSuccessToRevive()
	{
		StageManager.Instance.Revive();
		EventLog.Save(EventLog.EventType.DieRevive, EventLog.DieRevive.Ad.ToString());
		new EventLogData().SaveEventData(EventLogData.EventType.ReviveByViewAd, StageManager.Instance.waveCnt.ToString());
		Game.instance.LoadOnePlayData();
		if (Game.instance.onePlaySaveData != null)
		{
			Game.instance.onePlaySaveData.continueTime = Common.GetNowTimeSecondsSince1970();
			Game.instance.onePlaySaveData.continueWave = StageManager.Instance.waveCnt;
			Game.instance.onePlaySaveData.continueType = 4;
			Game.instance.SaveOnePlayData();
		}
		this.animator.SetTrigger("Trigger_Down");
	}

	/// <summary>
	/// No resource is spent; it calls StageManager.AddTime and stamps continueType 5.
	/// </summary>
	private void OnShowAdSuccessToAddTime()
	{
		StageManager.Instance.AddTime();
		EventLog.Save(EventLog.EventType.TimeoutRevive, EventLog.TimeoutRevive.Ad.ToString());
		new EventLogData().SaveEventData(EventLogData.EventType.AddTimeByViewAd, StageManager.Instance.waveCnt.ToString());
		Game.instance.LoadOnePlayData();
		if (Game.instance.onePlaySaveData != null)
		{
			Game.instance.onePlaySaveData.continueTime = Common.GetNowTimeSecondsSince1970();
			Game.instance.onePlaySaveData.continueWave = StageManager.Instance.waveCnt;
			Game.instance.onePlaySaveData.continueType = 5;
			Game.instance.SaveOnePlayData();
		}
		this.animator.SetTrigger("Trigger_Down");
	}

	/// <summary>
	/// Registered as the award-failed callback by both ad paths; the pop-up stays open so the
	/// player can choose another option.
	/// </summary>
	private void OnShowAdAwardFailed()
	{
		DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["ad_award_failed_error"]);
	}

	private void OnShowAdFailed()
	{
		DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["ad_show_failed_error"]);
	}
}
