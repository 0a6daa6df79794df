/*
 * Runs ball unlock and upgrade purchases from the result scene through the Soomla store, with the
 * same checks and purchase handling as the ball selector shop but its own coin display. Coin
 * changes go through RefreshCoinUI to a CoinText label found under the parent's PanelResult in
 * Start, not to a shared header. Failures show plain error dialogs keyed by error code, and
 * closing them only hides the processing overlay, since there is no end-of-purchase callback here.
 * OnStoreItemPurchased works on currentBallId, which must be set before a purchase starts.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Soomla.Store;

public class BallSelectShopForResultScene : ShopScript
{
    public delegate void PurchaseSuccessDelegate();
    /// <summary>
    /// Invoked after the ball data change is saved and before the success dialog; may stay null.
    /// </summary>
    public PurchaseSuccessDelegate purchaseSuccessCallBack = null;

    /// <summary>
    /// A negative value makes OnStoreItemPurchased skip both the data update and the fragment
    /// deduction.
    /// </summary>
    public int currentBallId = -1;
    Transform coinTr = null;

    /// <summary>
    /// The coin label is located and the processing overlay is initialised and hidden before
    /// base.Start runs.
    /// </summary>
    protected override void Start()
    {
        // Transform lookups by path return null when the path is missing, and RefreshCoinUI would
        // then fail on coinTr.
        coinTr = this.transform.parent.FindChild("PanelResult/CoinText");
        GetComponent<BallSelectorPanelCtrlForResultScene>().InitPanelProcessing();
        GetComponent<BallSelectorPanelCtrlForResultScene>().HideProcessing();
        base.Start();
    }

    public override void OnStoreItemPurchased(
        PurchasableVirtualItem pvi, string payload)
    {
    	// Only ball and ball upgrade items are handled. Any other type returns before fragments
    	// are taken or a dialog is scheduled.
    	string itemType = getItemType(pvi.ItemId);
        int costAmount = 0;
        switch (itemType)
        {
            case ITEM_TYPE_BALL:
                if (currentBallId >= 0)
                {
                    // An unlock applies only to a ball not yet owned, and only the EventLogData
                    // record is written for it.
                    if (Game.instance.playerData.ball.ContainsKey(currentBallId) == false)
                    {
                        new EventLogData().SaveEventData(EventLogData.EventType.UnlockBall, currentBallId.ToString());

                        Game.instance.playerData.ball.Add(currentBallId, new BallData(0, 0));
                        AchievementManager.Instance.SetAchiveMaxCnt("unlock_cnt",
                            Game.instance.playerData.ball.Count);
                        Game.instance.saveLocalUserData();
                        PurchaseSuccessCallBack();
                    }
                }
                break;
            case ITEM_TYPE_BALL_UPGRADE:
                if (currentBallId >= 0)
                {
                    // An upgrade needs an owned ball. Its exp rises by one, and the star
                    // achievement is set from the new star sum before saving.
                    if (Game.instance.playerData.ball.ContainsKey(currentBallId) == true)
                    {
                        new EventLogData().SaveEventData(EventLogData.EventType.UpgradeBall, currentBallId.ToString());

                        Game.instance.playerData.ball[currentBallId].exp++;
                        AchievementManager.Instance.SetAchiveMaxCnt("star_cnt",
                            Game.instance.GetBallStarSum());
                        Game.instance.saveLocalUserData();
                        PurchaseSuccessCallBack();
                    }
                }
                break;
            default:
                return;
        }

        // Takes the fragments of the cost row at the ball's exp after the change, clamped to 0..5.
        // An unlock takes row 0, and an upgrade to exp 4 takes row 4.
        if (currentBallId >= 0)
        {
            string cat_kind_id = Game.instance.masterBallData[currentBallId, (int)CATBALL_DATA.CATKIND_ID];
            Config.CatballCosts new_catball_costs = Config.Instance._catballCosts[cat_kind_id][Mathf.Clamp(Game.instance.playerData.ball[currentBallId].exp, 0, 5)];
            string fragment_item_id = ShopScript.ballFragmentIds[currentBallId];
            StoreInventory.TakeItem(fragment_item_id, new_catball_costs.fragment);
        }

        StartCoroutine(PopUpCoroutine(costAmount, pvi));
    }

    /// <summary>
    /// After two seconds, shows the unlock or upgrade success dialog. Closing it refreshes the coin
    /// label, rebuilds the ball panels and hides the overlay.
    /// </summary>
    IEnumerator PopUpCoroutine(int costAmount, PurchasableVirtualItem pvi)
    {
        yield return new WaitForSeconds(2.0f);
        var itemType
            = getItemType(pvi.ItemId);
        switch (itemType)
        {
            case ITEM_TYPE_BALL:
                costAmount = Convert.ToInt32(pvi.PurchaseType.GetPrice());
                DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["unlock_success"]);
                DialogIndicator.instance.SetContent(
                    LocalizationManager.GetReplacableString(
                        "ball_unlocked",
                        LocalizationManager.dictionary[pvi.Name]));
                DialogIndicator.instance.ShowDialog(() =>
                {
                    RefreshCoinUI();
                    this.gameObject.GetComponent<BallSelectorPanelCtrlForResultScene>().InitBallPanels();
                    this.gameObject.GetComponent<BallSelectorPanelCtrlForResultScene>().HideProcessing();
                });
                break;
            case ITEM_TYPE_BALL_UPGRADE:
                costAmount = Convert.ToInt32(pvi.PurchaseType.GetPrice());
                DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["upgrade_success"]);
                DialogIndicator.instance.SetContent(
                    LocalizationManager.GetReplacableString(
                        "ball_upgraded",
                        LocalizationManager.dictionary[pvi.Name], pvi.Description));
                DialogIndicator.instance.ShowDialog(() =>
                {
                    RefreshCoinUI();
                    this.gameObject.GetComponent<BallSelectorPanelCtrlForResultScene>().InitBallPanels();
                    this.gameObject.GetComponent<BallSelectorPanelCtrlForResultScene>().HideProcessing();
                });
                break;
        }
    }

    /// <summary>
    /// Hides the overlay and shows a generic error dialog; nothing else is reset.
    /// </summary>
    public override void OnStoreUnexpectedStoreError(int errorCode)
    {
        GetComponent<BallSelectorPanelCtrlForResultScene>().HideProcessing();
        DialogIndicator.instance.ShowSimpleDialog(
            LocalizationManager.dictionary["error_title"],
            LocalizationManager.dictionary["unexpected_error"]);
    }

    /// <summary>
    /// Assigns the store event handlers, replacing any assigned earlier, including those of another
    /// shop.
    /// </summary>
    public void RegistShop()
    {
        StoreEvents.OnItemPurchaseStarted = OnStoreItemPurchaseStarted;
        StoreEvents.OnItemPurchased = OnStoreItemPurchased;
        StoreEvents.OnGoodUpgrade = OnStoreGoodUpgrade;
        StoreEvents.OnUnexpectedStoreError = OnStoreUnexpectedStoreError;
        StoreEvents.OnMarketPurchaseCancelled = OnStoreMarketPurchaseCancelled;
    }

    /// <summary>
    /// Installs no-op handlers instead of clearing them to null, so later store events no longer
    /// reach this object.
    /// </summary>
    public void UnregistShop()
    {
        StoreEvents.OnItemPurchaseStarted = (a) => { };
        StoreEvents.OnItemPurchased = (a, b) => { };
        StoreEvents.OnGoodUpgrade = (a, b) => { };
        StoreEvents.OnUnexpectedStoreError = (a) => { };
        StoreEvents.OnMarketPurchaseCancelled = (a) => { };
    }

    public void PurchaseSuccessCallBack()
    {
        if (purchaseSuccessCallBack != null)
        {
            purchaseSuccessCallBack();
        }
    }

    public void OnStoreMarketPurchaseCancelled(PurchasableVirtualItem pvi)
    {
        GetComponent<BallSelectorPanelCtrlForResultScene>().HideProcessing();
    }

    /// <summary>
    /// Checks run in order: id range (error_1), affordability (error_3), existing balance
    /// (error_4), then fragments (error_10). Each failure shows a dialog that only hides the
    /// overlay when closed.
    /// </summary>
    public override void PurchaseBall(int id)
    {
        if (ShopScript.ballItemIds.Length <= id)
        {
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
            DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_1"]);
            DialogIndicator.instance.ShowDialog(()=>{
                GetComponent<BallSelectorPanelCtrlForResultScene>().HideProcessing();
            }, false);
            return;
        }

        var ballItemId = ShopScript.ballItemIds[id];
        if (!StoreInventory.CanAfford(ballItemId))
        {
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
            DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_3"]);
            DialogIndicator.instance.ShowDialog(()=>{
                GetComponent<BallSelectorPanelCtrlForResultScene>().HideProcessing();
            }, false);
            return;
        }
        if (StoreInventory.GetItemBalance(ballItemId) > 0)
        {
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
            DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_4"]);
            DialogIndicator.instance.ShowDialog(()=>{
                GetComponent<BallSelectorPanelCtrlForResultScene>().HideProcessing();
            }, false);
            return;
        }
 		if (!hasEnoughFragments(id, true))
        {
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
            DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_10"]);
            DialogIndicator.instance.ShowDialog(()=>{
                GetComponent<BallSelectorPanelCtrlForResultScene>().HideProcessing();
            }, false);
        }
        else
        {
	        // The coin label is refreshed before BuyItem, and again when the success dialog
	        // closes.
	        RefreshCoinUI();
	        StoreInventory.BuyItem(ballItemId);
        }       
    }

    /// <summary>
    /// Lowers the indicator's target by one. It then reads the label's current text as the start
    /// value and the user's coin count as the end value, and passes both to Set; text "120" with
    /// 100 coins gives Set(120, 100). The label must hold a plain integer, or int.Parse throws a
    /// FormatException.
    /// </summary>
    public void RefreshCoinUI()
    {
        coinTr.GetComponent<HeaderCoinIndicator>().AddTargetNumber(-1);
        int befCoin = int.Parse(coinTr.GetComponent<Text>().text);
        int nowCoin = Game.instance.getUserCoin();
        coinTr.GetComponent<HeaderCoinIndicator>().Set(befCoin, nowCoin);
    }

    /// <summary>
    /// Range, level cap and fragment checks come first. The coin check happens inside UpgradeGood,
    /// which throws InsufficientFundsException when coins fall short.
    /// </summary>
    public override void PurchaseBallLevelup(int id)
    {
        if (ShopScript.ballItemIds.Length <= id)
        {
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
            DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_1"]);
            DialogIndicator.instance.ShowDialog(()=>{
                GetComponent<BallSelectorPanelCtrlForResultScene>().HideProcessing();
            }, false);
            return;
        }

        var ballItemId = ShopScript.ballItemIds[id];
        if (isMaxLevelBall(ballItemId))
        {
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
            DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_5"]);
            DialogIndicator.instance.ShowDialog(()=>{
                GetComponent<BallSelectorPanelCtrlForResultScene>().HideProcessing();
            }, false);
            return;
        }

        if (!hasEnoughFragments(id))
        {
            // 勲章不足
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
            DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_10"]);
            DialogIndicator.instance.ShowDialog(()=>{
                GetComponent<BallSelectorPanelCtrlForResultScene>().HideProcessing();
            }, false);
        }
        else
        {
            // On InsufficientFundsException the error_3 dialog is shown and the method returns, so
            // RefreshCoinUI runs only after a successful upgrade.
            try
            {
                StoreInventory.UpgradeGood(ballItemId);
            }
            catch (InsufficientFundsException)
            {
                DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
                DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_3"]);
                DialogIndicator.instance.ShowDialog(()=>{
                    GetComponent<BallSelectorPanelCtrlForResultScene>().HideProcessing();
                }, false);
                return;
            }
            RefreshCoinUI();
        }
    }
}
