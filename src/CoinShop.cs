using System.Collections;
using UnityEngine;
using Soomla.Store;

/// <summary>
/// The shop panel. Pages follow ShopUI.GoodType (0 fragments of a ball, 1 items, 2 rubies, 3
/// coins). Goods priced in rubies are bought from the store; real-money packs, the unlock-all
/// offer (cp id "3") and the discount bundles (ids 1 and 2 are cp ids "4" and "5") go to the
/// payment SDK, which answers through SDKCallback. Optional children under "Goods/Page1/Content":
/// "UnlockAllBall" and "Discount".
/// </summary>
public class CoinShop : MonoBehaviour
{
    private static CoinShop _instance;
    public static CoinShop instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// True while the shop in use is the game scene's own copy.
    /// </summary>
    public static bool InGameScene;

    void Awake()
    {
        _instance = this;
        InGameScene = Application.loadedLevelName == "GameScene";
        DeactivePanel();
    }

    /// <summary>
    /// Rubies for one revive.
    /// </summary>
    public static int GetReviveTimesRuby()
    {
        return ShopItemAssets.PRICE_REVIVE_PACK_0;
    }

    /// <summary>
    /// Rubies for one extra time.
    /// </summary>
    public static int GetAddTimesRuby()
    {
        return ShopItemAssets.PRICE_TIME_REVIVE_PACK_0;
    }

    public void ShowShopMenu(int page, int id = -1)
    {
        ActivePanel();
        Refresh();
        StartCoroutine(SelectPage(page, id));
    }

    /// <summary>
    /// Waits for ShopUI.Start, which selects the ruby page, before selecting the asked one.
    /// </summary>
    private IEnumerator SelectPage(int page, int id)
    {
        ShopUI shopUI = GetComponentsInChildren<ShopUI>(true)[0];
        while (shopUI.Instance == null)
        {
            yield return null;
        }
        if (id >= 0)
        {
            shopUI.OnTabSelected(page, id);
        }
        else
        {
            shopUI.OnTabSelected(page);
        }
    }

    public void Refresh()
    {
        SetChildActive("Goods/Page1/Content/UnlockAllBall", !Game.instance.HasBuyUnlockAllBall);
        SetChildActive("Goods/Page1/Content/Discount", ShopDiscountController.SomeShopOnDiscount);
        if (HeaderUIManager.instance != null)
        {
            HeaderUIManager.instance.RefreshAll();
        }
        if (TiantiHeaderUIManager.instance != null)
        {
            TiantiHeaderUIManager.instance.Refresh();
        }
    }

    /// <summary>
    /// Button: a good priced in rubies; short of rubies, the no-ruby dialog.
    /// </summary>
    public void BuyWithRuby(string itemId)
    {
        EventLog.Save(EventLog.EventType.ShopBuy, itemId);
        try
        {
            StoreInventory.BuyItem(itemId);
        }
        catch (InsufficientFundsException)
        {
            DialogIndicator.instance.ShowNoEnoughRubyDialog();
            return;
        }
        EventLog.Save(EventLog.EventType.ShopBuySuccess, itemId);
        Refresh();
    }

    /// <summary>
    /// Button: a real-money pack or offer, paid through the SDK.
    /// </summary>
    public void BuyWithMarket(string productId)
    {
        EventLog.Save(EventLog.EventType.ShopBuy, productId);
        PeldaraSDKHelper.PeldaraPay(productId);
    }

    public void OnShopDiscountPurchase(int id)
    {
        BuyWithMarket((id + 3).ToString());
    }

    public void ActivePanel()
    {
        gameObject.SetActive(true);
    }

    public void DeactivePanel()
    {
        gameObject.SetActive(false);
    }

    private void SetChildActive(string path, bool active)
    {
        Transform child = transform.FindChild(path);
        if (child != null)
        {
            child.gameObject.SetActive(active);
        }
    }
}
