/*
 * Handles ball purchases through the Soomla store. Start initializes SoomlaStore once with
 * ShopItemAssets. The Purchase methods check the id, funds, ownership or level cap before calling
 * StoreInventory to buy or upgrade. OnStoreItemPurchased then classifies the bought item id and
 * shows an unlock or upgrade dialog. Balls are addressed by an index into three parallel id
 * arrays. Fragment requirements come from the Config cost table. Revive is priced separately at
 * half the stage coins.
 */
using System;
using System.Text.RegularExpressions;
using Soomla;
using Soomla.Store;
using UnityEngine;

public class ShopScript : MonoBehaviour
{
	/// <summary>
	/// The three arrays share one index per ball, 0 to 7, so an index must name the same ball in
	/// each. For example, index 2 is snow_ball, snow_ball_lv_1 and snow_fragment.
	/// </summary>
	public static readonly String[] ballItemIds = {"ninja_ball", "bomb_ball", "snow_ball", "drill_ball", "rocket_ball", "fairy_ball", "magnet_ball", "fighter_ball"};
	public static readonly String[] ballLevel1ItemIds = {"ninja_ball_lv_1", "bomb_ball_lv_1", "snow_ball_lv_1", "drill_ball_lv_1", "rocket_ball_lv_1", "fairy_ball_lv_1", "magnet_ball_lv_1", "fighter_ball_lv_1"};
    public static readonly String[] ballFragmentIds = {"ninja_fragment", "bomb_fragment", "snow_fragment", "drill_fragment", "rocket_fragment", "fairy_fragment", "magnet_fragment", "fighter_fragment"};


    /// <summary>
    /// These are the results of getItemType, compared by value in OnStoreItemPurchased.
    /// </summary>
    protected const string ITEM_TYPE_UNKNOWN = "unknown";
    protected const string ITEM_TYPE_BALL = "ball";
    protected const string ITEM_TYPE_BALL_UPGRADE = "ball_upgrade";

    protected virtual void Start() 
	{
		/*
		 * Initializes SoomlaStore. This should be called 
		 * when your game starts.
         */
		if (!SoomlaStore.Initialized) {
			SoomlaStore.Initialize(new ShopItemAssets());
		}
	}

    protected virtual void OnDestroy()
    {
    }

    public virtual void OnStoreItemPurchaseStarted(PurchasableVirtualItem pvi)
    {
    }

    public virtual void OnStoreItemPurchased(PurchasableVirtualItem pvi, string payload)
    {
        // getItemType picks the dialog. "bomb_ball" is a ball, "bomb_ball_lv_2" is an upgrade, and
        // any other id shows nothing.
        String type = getItemType(pvi.ItemId);
        int costAmount = 0;
        if (type == ITEM_TYPE_BALL) {
            // The price is converted to an int and captured by the callback handed to ShowDialog.
            // That callback subtracts it from the main header and, when present, the second
            // header.
            costAmount = Convert.ToInt32(pvi.PurchaseType.GetPrice());
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["unlock_success"]);
            DialogIndicator.instance.SetContent(LocalizationManager.GetReplacableString("ball_unlocked", new String[]{LocalizationManager.dictionary[pvi.Name]}));
            DialogIndicator.instance.ShowDialog(delegate {
                HeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(-costAmount);
                HeaderUIManager.instance.Refresh();
                if (TiantiHeaderUIManager.instance != null) {
                    TiantiHeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(-costAmount);
                    TiantiHeaderUIManager.instance.Refresh();
                }
            });
        } else if (type == ITEM_TYPE_BALL_UPGRADE) {
            costAmount = Convert.ToInt32(pvi.PurchaseType.GetPrice());
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["upgrade_success"]);
            // The "ball_upgraded" template is filled with the localized ball name and the item's
            // description.
            DialogIndicator.instance.SetContent(LocalizationManager.GetReplacableString("ball_upgraded", new String[]{LocalizationManager.dictionary[pvi.Name], pvi.Description}));
            DialogIndicator.instance.ShowDialog(delegate {
                HeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(-costAmount);
                HeaderUIManager.instance.Refresh();
                if (TiantiHeaderUIManager.instance != null) {
                    TiantiHeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(-costAmount);
                    TiantiHeaderUIManager.instance.Refresh();
                }
            });
        }
    }


    public virtual void OnStoreGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade)
    {
    }

    public virtual void OnStoreUnexpectedStoreError(int errorCode)
    {
        // Every error code gets the same generic localized message, and the code itself is not
        // displayed.
        DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["unexpected_error"]);
    }

    public bool CanAffordRevive(){
		return StoreInventory.CanAfford ("good_revive");
	}

	/// <summary>
	/// ballId must lie within 0 to 7, because the array index is used directly.
	/// </summary>
	public bool canAffordBall ( int ballId){
		String itemId = ballItemIds[ballId];
        return (StoreInventory.CanAfford (itemId));
	}

	public bool canAffordBallUpgrade ( int ballId){
        String itemId = ballItemIds[ballId];
        String nextUpgradeItemId = StoreInventory.GetGoodNextUpgrade(itemId);
        // When no next upgrade id comes back, the level-1 upgrade id is checked instead, so an
        // unupgraded ball is priced at its first level.
        if (String.IsNullOrEmpty(nextUpgradeItemId))
        {
            nextUpgradeItemId = ballLevel1ItemIds[ballId];
        }
        return StoreInventory.CanAfford(nextUpgradeItemId);
	}

    public bool hasEnoughFragments(int ballId, bool isUnlock = false)
    {
        String fragmentItemId = ballFragmentIds[ballId];
        int fragmentNum = StoreInventory.GetItemBalance(fragmentItemId);
        int requireNum = GetRequireFragmentsNum(ballId, isUnlock);
        return fragmentNum >= requireNum;
    }

    public int GetRequireFragmentsNum(int ballId, bool isUnlock = false)
    {
        String ballItemID = ballItemIds[ballId];
        // The value in column 1 of masterBallData is the key into the cost table.
        String ballRank = Game.instance.masterBallData[ballId, 1];
        Config.CatballCosts costData;
        if (isUnlock)
        {
            // Unlocking uses entry 0 of the list. Upgrades use entry level+1, clamped to 0..5. For
            // example, a ball at level 2 needs entry 3's fragments, and level 5 or above stays at
            // entry 5.
            costData = Config.Instance._catballCosts[ballRank][0];
        }
        else
        {
            int lv = StoreInventory.GetGoodUpgradeLevel(ballItemID);
            costData = Config.Instance._catballCosts[ballRank][Mathf.Clamp(lv + 1, 0, 5)];
        }
        return costData.fragment;
    }

	public int PurchaseRevive(){
		// Integer division rounds the cost down. For example, 15 stage coins costs 7 and leaves 8,
		// while 1 coin costs 0.
		int reviveCost = Game.instance.stagePlayData.StageCoin / 2;
		Game.instance.stagePlayData.StageCoin -= reviveCost;
		return reviveCost;
	}

    public virtual void PurchaseBall(int id)
    {
        if (ballItemIds.Length <= id)
        {
            DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["error_1"]);
            return;
        }
        String itemId = ballItemIds[id];
        // The checks run in order: id below the array length, affordability, then not already
        // owned (balance above 0). Each failing case shows its own dialog and returns before
        // anything is bought.
        if (!StoreInventory.CanAfford(itemId))
        {
            DialogIndicator.instance.ShowNoEnoughCoinDialog(null, null, null);
            return;
        }
        if (StoreInventory.GetItemBalance(itemId) > 0)
        {
            DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["error_4"]);
            return;
        }
        // The headers are stepped by -1 and refreshed before BuyItem runs. The price itself is
        // subtracted in OnStoreItemPurchased's dialog callback.
        HeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(-1);
        HeaderUIManager.instance.Refresh();
        if (TiantiHeaderUIManager.instance != null)
        {
            TiantiHeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(-1);
            TiantiHeaderUIManager.instance.Refresh();
        }
        StoreInventory.BuyItem(itemId);
    }

    public virtual void PurchaseBallLevelup(int id)
    {
        if (ballItemIds.Length <= id)
        {
            DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["error_1"]);
            return;
        }
        String itemId = ballItemIds[id];
        // Level 5 or more is the cap tested by isMaxLevelBall, and such balls get error_5 instead
        // of an upgrade attempt.
        if (isMaxLevelBall(itemId))
        {
            DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["error_5"]);
            return;
        }

        try
        {
            // An unaffordable upgrade surfaces as InsufficientFundsException and becomes the
            // not-enough-coins dialog. The headers are touched only after UpgradeGood returns.
            StoreInventory.UpgradeGood(itemId);
        }
        catch(InsufficientFundsException)
        {
            DialogIndicator.instance.ShowNoEnoughCoinDialog(null, null, null);
            return;
        }
        HeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(-1);
        HeaderUIManager.instance.Refresh();
        if (TiantiHeaderUIManager.instance != null)
        {
            TiantiHeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(-1);
            TiantiHeaderUIManager.instance.Refresh();
        }
    }

    protected bool isMaxLevelBall(String itemId)
    {
        int level = StoreInventory.GetGoodUpgradeLevel(itemId);
        return (level >= 5);
    }

	protected String getItemType(String itemId){
        // The first pattern matches ids ending in "_ball". Upgrade ids such as "snow_ball_lv_1"
        // end in digits and so fall through to the second pattern. Fragment ids match neither and
        // give unknown.
        Regex regex = new Regex(@".*_ball$");
        if (regex.IsMatch(itemId))
        {
            return ITEM_TYPE_BALL;
        }
        Regex regex2 = new Regex(@"^.*_ball_lv_\d+$");
        if (regex2.IsMatch(itemId))
        {
            return ITEM_TYPE_BALL_UPGRADE;
        }
        return ITEM_TYPE_UNKNOWN;
	}
}
