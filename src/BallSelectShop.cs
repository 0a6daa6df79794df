/*
 * Drives ball unlock and ball upgrade purchases in the ball selector through the Soomla store.
 * PurchaseBall, PurchaseBallLevelup and GiveBallLevelup check the id range, ownership or level
 * cap, coins and fragments. The first failed check shows a dialog and ends the flow; otherwise
 * they start a store operation. OnStoreItemPurchased then updates and saves the player's ball
 * data, takes the fragments, and after two seconds shows a success dialog that refreshes the
 * header and panels. The ball is identified by currentBallId rather than by the item, so it must
 * be set before a purchase starts. RegistShop must have routed the store events here for the
 * handler to run after BuyItem.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Soomla.Store;

public class BallSelectShop : ShopScript
{
    public delegate void PurchaseSuccessDelegate();
    /// <summary>
    /// Invoked from OnStoreItemPurchased right after the player's ball data has been changed and
    /// saved, before the success dialog appears; may be null.
    /// </summary>
    public PurchaseSuccessDelegate purchaseSuccessCallBack;
    public delegate void PurchaseEndDelegate(bool isSuccess);
    /// <summary>
    /// Receives true when the success dialog closes, and false when a range, level cap or shortage
    /// dialog of this class is dismissed; may be null.
    /// </summary>
    public PurchaseEndDelegate purchaseDialogCloseCallBack;
    /// <summary>
    /// Ball the pending store event refers to. OnStoreItemPurchased reads it instead of the item
    /// id, and a negative value makes it skip both the data update and the fragment deduction.
    /// </summary>
    public int currentBallId = -1;

    Transform tr;

    /// <summary>
    /// Calls the base Start before caching this object's transform in tr.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        tr = this.transform;
    }

    public override void OnStoreItemPurchased(
        PurchasableVirtualItem pvi, string payload)
    {
        // The item type picks the branch. Any type other than ball or ball upgrade returns at
        // once, so no fragments are taken and no dialog is shown.
        string itemType = getItemType(pvi.ItemId);
        int costAmount = 0;
        switch (itemType)
        {
            case ITEM_TYPE_BALL:
                // An unlock is applied only when the ball is not yet owned, so a repeated event
                // for an owned ball changes no data and skips the success callback.
                if (currentBallId >= 0)
                {
                    if (Game.instance.playerData.ball.ContainsKey(currentBallId) == false)
                    {
                        EventLog.Save(EventLog.EventType.UnlockCatBall, currentBallId.ToString());
                        new EventLogData().SaveEventData(EventLogData.EventType.UnlockBall, currentBallId.ToString());

                        // A new ball starts at exp 0, which is the same cost row PurchaseBall
                        // checks. The unlock achievement is set to the new total count of owned
                        // balls.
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
                    // achievement is set from the recomputed star sum before saving.
                    if (Game.instance.playerData.ball.ContainsKey(currentBallId) == true)
                    {
                        EventLog.Save(EventLog.EventType.UpgradeCatBall, currentBallId.ToString());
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

        // Fragments are taken after the data change, using the cost row at the ball's current exp
        // clamped to 0..5. For example, an upgrade from exp 2 to 3 takes the fragment amount of
        // row 3, and an unlock takes row 0.
        if (currentBallId >= 0)
        {
            string cat_kind_id = Game.instance.masterBallData[currentBallId, (int)CATBALL_DATA.CATKIND_ID];
            Config.CatballCosts new_catball_costs = Config.Instance._catballCosts[cat_kind_id][Mathf.Clamp(Game.instance.playerData.ball[currentBallId].exp, 0, 5)];
            string fragment_item_id = ShopScript.ballFragmentIds[currentBallId];
            StoreInventory.TakeItem(fragment_item_id, new_catball_costs.fragment);
        }

        // costAmount is still 0 here; the coroutine replaces it with the item's price before using
        // it.
        StartCoroutine(PopUpCoroutine(costAmount, pvi));
    }

    /// <summary>
    /// Waits two seconds, then fills and shows the unlock or upgrade success dialog. Closing it
    /// lowers the header coin target by the item price, refreshes the header, rebuilds the ball
    /// panels, hides the processing overlay and reports success through PurchaseEndCallBack.
    /// </summary>
    IEnumerator PopUpCoroutine(int costAmount, PurchasableVirtualItem pvi)
    {
        yield return new WaitForSeconds(2.0f);
        var itemType
            = getItemType(pvi.ItemId);
        switch (itemType)
        {
            case ITEM_TYPE_BALL:
                // The price is read from the item's purchase type only after the wait, when the
                // dialog is built.
                costAmount = Convert.ToInt32(pvi.PurchaseType.GetPrice());
                DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["unlock_success"]);
                DialogIndicator.instance.SetContent(
                    LocalizationManager.GetReplacableString(
                        "ball_unlocked",
                        LocalizationManager.dictionary[pvi.Name]));
                DialogIndicator.instance.ShowDialog(() =>
                {
                    HeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(-costAmount);
                    HeaderUIManager.instance.Refresh();
                    this.gameObject.GetComponent<BallSelectorPanelCtrl>().InitBallPanels();
                    this.gameObject.GetComponent<BallSelectorPanelCtrl>().HideProcessing();
                    PurchaseEndCallBack();
                });
                break;
            // The upgrade message takes both the localized item name and the item description as
            // replacement values.
            case ITEM_TYPE_BALL_UPGRADE:
                costAmount = Convert.ToInt32(pvi.PurchaseType.GetPrice());
                DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["upgrade_success"]);
                DialogIndicator.instance.SetContent(
                    LocalizationManager.GetReplacableString(
                        "ball_upgraded",
                        LocalizationManager.dictionary[pvi.Name], pvi.Description));
                DialogIndicator.instance.ShowDialog(() =>
                {
                    HeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(-costAmount);
                    HeaderUIManager.instance.Refresh();
                    this.gameObject.GetComponent<BallSelectorPanelCtrl>().InitBallPanels();
                    this.gameObject.GetComponent<BallSelectorPanelCtrl>().HideProcessing();
                    PurchaseEndCallBack();
                });
                break;
        }
    }

    /// <summary>
    /// Only hides the processing overlay and shows a generic error; purchaseDialogCloseCallBack is
    /// not invoked on this path.
    /// </summary>
    public override void OnStoreUnexpectedStoreError(int errorCode)
    {
        this.gameObject.GetComponent<BallSelectorPanelCtrl>().HideProcessing();
        DialogIndicator.instance.ShowSimpleDialog(
            LocalizationManager.dictionary["error_title"],
            LocalizationManager.dictionary["unexpected_error"]);
    }

    /// <summary>
    /// Assigns rather than adds the handlers, replacing any handler assigned earlier, including one
    /// from another shop.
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
    /// Puts no-op handlers in place instead of clearing them to null, so later store events no
    /// longer reach this object.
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

    /// <summary>
    /// isSuccess defaults to true, which the success dialog relies on; every failure path passes
    /// false explicitly.
    /// </summary>
    public void PurchaseEndCallBack(bool isSuccess = true)
    {
        if (purchaseDialogCloseCallBack != null)
        {
            purchaseDialogCloseCallBack(isSuccess);
        }
    }

    /// <summary>
    /// A cancelled store purchase only hides the processing overlay; no dialog or end callback
    /// follows.
    /// </summary>
    public void OnStoreMarketPurchaseCancelled(PurchasableVirtualItem pvi)
    {
        this.gameObject.GetComponent<BallSelectorPanelCtrl>().HideProcessing();
    }

    /// <summary>
    /// Checks run in order: id range, coin affordability, existing balance, then fragments. The
    /// first failure shows a dialog and returns. Only an id at or beyond the item id array length
    /// is rejected by the range check.
    /// </summary>
    public override void PurchaseBall(int id)
    {
        if (ShopScript.ballItemIds.Length <= id)
        {
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
            DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_1"]);
            DialogIndicator.instance.ShowDialog(() =>
            {
                this.gameObject.GetComponent<BallSelectorPanelCtrl>().HideProcessing();
                PurchaseEndCallBack(false);
            }, false);
            return;
        }

        var ballItemId = ShopScript.ballItemIds[id];
        if (!StoreInventory.CanAfford(ballItemId))
        {
            ShowNoEnoughCoinDialog();
            return;
        }
        // A positive balance means the ball item is already held, so it is not bought again.
        if (StoreInventory.GetItemBalance(ballItemId) > 0)
        {
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
            DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_4"]);
            DialogIndicator.instance.ShowDialog(() =>
            {
                this.gameObject.GetComponent<BallSelectorPanelCtrl>().HideProcessing();
                PurchaseEndCallBack(false);
            }, false);
            return;
        }
        string cat_kind_id = Game.instance.masterBallData[id, (int)CATBALL_DATA.CATKIND_ID];
        Config.CatballCosts new_catball_costs = Config.Instance._catballCosts[cat_kind_id][0];
        string fragment_item_id = ShopScript.ballFragmentIds[id];
        int fragment_have = StoreInventory.GetItemBalance(fragment_item_id);
        if (!hasEnoughFragments(id, true))
        {
            ShowNoEnoughFragmentDialog(id);
        }
        else
        {
            // The header coin target is lowered by one before BuyItem starts, and the success
            // dialog later lowers it again by the item price.
            HeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(-1);
            HeaderUIManager.instance.Refresh();
            StoreInventory.BuyItem(ballItemId);
        }
    }



    /// <summary>
    /// Uses the same guard pattern as PurchaseBall, but checks the level cap instead of ownership.
    /// The coin check is left to UpgradeGood, which throws InsufficientFundsException when coins
    /// fall short.
    /// </summary>
    public override void PurchaseBallLevelup(int id)
    {
        if (ShopScript.ballItemIds.Length <= id)
        {
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
            DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_1"]);
            DialogIndicator.instance.ShowDialog(() =>
            {
                this.gameObject.GetComponent<BallSelectorPanelCtrl>().HideProcessing();
                PurchaseEndCallBack(false);
            }, false);
            return;
        }

        var ballItemId = ShopScript.ballItemIds[id];
        if (isMaxLevelBall(ballItemId))
        {
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
            DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_5"]);
            DialogIndicator.instance.ShowDialog(() =>
            {
                this.gameObject.GetComponent<BallSelectorPanelCtrl>().HideProcessing();
                PurchaseEndCallBack(false);
            }, false);
            return;
        }

        if (!hasEnoughFragments(id))
        {
            // 勲章不足
            ShowNoEnoughFragmentDialog(id);
        }
        else
        {
            // The early return on InsufficientFundsException leaves the header coin target
            // unchanged when the upgrade fails.
            try
            {
                StoreInventory.UpgradeGood(ballItemId);
            }
            catch (InsufficientFundsException)
            {
                ShowNoEnoughCoinDialog();
                return;
            }
            HeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(-1);
            HeaderUIManager.instance.Refresh();
        }
    }

    /// <summary>
    /// Grants an upgrade without a coin purchase. After the same range and level cap checks, it
    /// compares the fragment balance with the cost row for the next level. It then applies the
    /// result by calling OnStoreItemPurchased directly instead of waiting for a store event.
    /// </summary>
    public void GiveBallLevelup(int id)
    {
        if (ShopScript.ballItemIds.Length <= id)
        {
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
            DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_1"]);
            DialogIndicator.instance.ShowDialog(() =>
            {
                this.gameObject.GetComponent<BallSelectorPanelCtrl>().HideProcessing();
                PurchaseEndCallBack(false);
            }, false);
            return;
        }

        var ballItemId = ShopScript.ballItemIds[id];
        if (isMaxLevelBall(ballItemId))
        {
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
            DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_5"]);
            DialogIndicator.instance.ShowDialog(() =>
            {
                this.gameObject.GetComponent<BallSelectorPanelCtrl>().HideProcessing();
                PurchaseEndCallBack(false);
            }, false);
            return;
        }

        string cat_kind_id = Game.instance.masterBallData[id, (int)CATBALL_DATA.CATKIND_ID];
        var current_levelup_count = StoreInventory.GetGoodUpgradeLevel(ballItemId);
        // The row index is the current upgrade level plus one, clamped to 0..5. For example, level
        // 2 checks row 3, and level 5 or above stays on row 5.
        Config.CatballCosts new_catball_costs = Config.Instance._catballCosts[cat_kind_id][Mathf.Clamp(current_levelup_count + 1, 0, 5)];
        string fragment_item_id = ShopScript.ballFragmentIds[id];
        int fragment_have = StoreInventory.GetItemBalance(fragment_item_id);
        if (fragment_have < new_catball_costs.fragment)
        {
            // 勲章不足
            ShowNoEnoughFragmentDialog(id);
        }
        else
        {
            // The item returned by GiveUpgradeGood goes straight to OnStoreItemPurchased with an
            // empty payload. That handler bumps exp for currentBallId, saves, takes the fragments
            // of the new row and schedules the success dialog.
            try
            {
                // gave levelup good!!!
                var upgradeGood = StoreInventory.GiveUpgradeGood(ballItemId);

                // give ok
                OnStoreItemPurchased(upgradeGood, string.Empty);
            }
            catch (InsufficientFundsException)
            {
                ShowNoEnoughCoinDialog();
            }
        }
    }

    /// <summary>
    /// Three handlers are passed in order, and each hides the overlay and reports failure. The
    /// second also deactivates the ball panel and opens coin shop menu 3. The third requests a free
    /// coin ad tagged "popup".
    /// </summary>
    void ShowNoEnoughCoinDialog()
    {
        DialogIndicator.instance.ShowNoEnoughCoinDialog(
            () =>
            {
                this.gameObject.GetComponent<BallSelectorPanelCtrl>().HideProcessing();
                PurchaseEndCallBack(false);
            },
            () =>
            {
                this.gameObject.GetComponent<BallSelectorPanelCtrl>().HideProcessing();
                PurchaseEndCallBack(false);
                this.gameObject.GetComponent<BallSelectorPanelCtrl>().DeactivePanel();
                CoinShop.instance.ShowShopMenu(3);
            },
            () =>
            {
                this.gameObject.GetComponent<BallSelectorPanelCtrl>().HideProcessing();
                PurchaseEndCallBack(false);
                HomeAdScript.instance.GetFreeCoinAds("popup");
            }
        );
    }

    /// <summary>
    /// Two handlers are passed, and both hide the overlay and report failure. The second also
    /// deactivates the ball panel and opens shop menu 0 with this ball id.
    /// </summary>
    void ShowNoEnoughFragmentDialog(int id)
    {
        DialogIndicator.instance.ShowNoEnoughFragmentDialog(
            () =>
            {
                this.gameObject.GetComponent<BallSelectorPanelCtrl>().HideProcessing();
                PurchaseEndCallBack(false);
            },
            () =>
            {
                this.gameObject.GetComponent<BallSelectorPanelCtrl>().HideProcessing();
                PurchaseEndCallBack(false);
                this.gameObject.GetComponent<BallSelectorPanelCtrl>().DeactivePanel();
                CoinShop.instance.ShowShopMenu(0, id);
            }
        );
    }
}
