using System;
using Peldara;
using Soomla.Store;
using UnityEngine;

/// <summary>
/// The game's bridge to the platform SDK: sign-in, ads, payment and analytics. The SDK answers
/// through the receivers SDKCallback and PeldaraAndroidSdkObj (IOSCallback on iOS), which call
/// back into this class. Callers assign the ad and purchase callbacks before each request; each
/// answer runs its callback once and clears it.
/// </summary>
public static class PeldaraSDKHelper
{
    private const string TD_APP_ID = "YOUR_TALKINGDATA_APP_ID";
    private const string TD_CHANNEL = "peldaraAndroid";

    public static bool hasLogined = false;
    public static YijieUserInfo UserInfo;

    public static Action OnVideoADAwardSuccess;
    public static Action OnVideoADAwardFailed;
    public static Action OnShowFailed;
    public static Action OnInterstitialAdSuccess;
    public static Action OnPurchaseSucceed;

    private static int orderCount = 0;

    /// <summary>
    /// The signed-in account id, or an empty string (local data) when nobody is signed in.
    /// </summary>
    public static string UserName
    {
        get { return hasLogined && UserInfo != null ? UserInfo.gameRoleID : string.Empty; }
    }

    /// <summary>
    /// Makes the SDK receivers where they are missing and starts the SDK.
    /// </summary>
    public static void Init()
    {
        SDKCallback receiver = SDKCallback.instance;
        PeldaraAndroidSdkObj.Instance();
        QuickSDKCallback.InitCallback();
        PlatformSdk.Init();
    }

    /// <summary>
    /// Starts the analytics session for the signed-in account, or for this device's player.
    /// </summary>
    public static void InitTD()
    {
        string account = UserName;
        if (string.IsNullOrEmpty(account) && Game.instance != null && Game.instance.playerData != null)
        {
            account = Game.instance.playerData.guid;
        }
        TalkingDataGA.OnStart(TD_APP_ID, TD_CHANNEL);
        TDGAAccount.SetAccount(account);
    }

    public static void OnStart()
    {
        PlatformSdk.SessionStart();
    }

    public static void OnEnd()
    {
        PlatformSdk.SessionEnd();
    }

    /// <summary>
    /// Asks the SDK to sign in; the result comes back through SDKCallback to SetRoleData.
    /// </summary>
    public static void OnLogin()
    {
        PlatformSdk.Login();
    }

    public static void OnLoginout()
    {
        PlatformSdk.Logout();
        hasLogined = false;
        UserInfo = null;
    }

    /// <summary>
    /// The signed-in user, from the SDK's login answer.
    /// </summary>
    public static void SetRoleData(YijieUserInfo user)
    {
        UserInfo = user;
        hasLogined = user != null;
        if (user != null)
        {
            PlatformSdk.SetRoleData(user.gameRoleID, user.gameRoleName, user.gameRoleLevel);
        }
    }

    public static void SetPlayerLevel(int level)
    {
        if (UserInfo != null)
        {
            UserInfo.gameRoleLevel = level.ToString();
        }
        PlatformSdk.SetPlayerLevel(level);
    }

    #region Ads
    public static bool CouldShowAd()
    {
        return PlatformSdk.CouldShowAd();
    }

    /// <summary>
    /// Plays a rewarded video. The answer runs OnVideoADAwardSuccess or OnVideoADAwardFailed; when
    /// no ad can be shown, OnShowFailed (or OnVideoADAwardFailed when that is not set) runs at once.
    /// </summary>
    public static void ShowAd()
    {
        if (!CouldShowAd())
        {
            Action failed = OnShowFailed != null ? OnShowFailed : OnVideoADAwardFailed;
            ClearVideoCallbacks();
            if (failed != null)
            {
                failed();
            }
            return;
        }
        SetPlayingAd(true);
        PlatformSdk.PlayVideoAd();
    }

    public static void PlayVideoAdSuccessCallback(string msg)
    {
        Debug.Log("PeldaraSDKHelper: video ad finished " + msg);
        Action success = OnVideoADAwardSuccess;
        ClearVideoCallbacks();
        SetPlayingAd(false);
        if (success != null)
        {
            success();
        }
    }

    public static void PlayVideoAdErrorCallback(string msg)
    {
        Debug.Log("PeldaraSDKHelper: video ad failed " + msg);
        Action failed = OnVideoADAwardFailed;
        ClearVideoCallbacks();
        SetPlayingAd(false);
        if (failed != null)
        {
            failed();
        }
    }

    /// <summary>
    /// Shows an interstitial at the placement, unless ads were removed by purchase. Callers set
    /// OnInterstitialAdSuccess right after this call; it runs when the ad has been shown.
    /// </summary>
    public static void ShowInterstitialAd(string placement)
    {
        if (IsAdRemoved())
        {
            return;
        }
        PlatformSdk.ShowInterstitialAd(placement);
    }

    public static void ShowInterstitialAdSuccessCallback(string msg)
    {
        Action success = OnInterstitialAdSuccess;
        OnInterstitialAdSuccess = null;
        if (success != null)
        {
            success();
        }
    }

    public static void ShowInterstitialAdErrorCallback(string msg)
    {
        Debug.Log("PeldaraSDKHelper: interstitial failed " + msg);
        OnInterstitialAdSuccess = null;
    }

    public static void ShowRecommendAd()
    {
        if (IsAdRemoved())
        {
            return;
        }
        PlatformSdk.ShowRecommendAd();
    }

    public static void CloseRecommendAd()
    {
        PlatformSdk.CloseRecommendAd();
    }

    private static bool IsAdRemoved()
    {
        return Game.instance != null && Game.instance.HasBuyRemoveAd;
    }

    private static void SetPlayingAd(bool playing)
    {
        if (Game.instance != null)
        {
            Game.instance.inPlayingAd = playing;
        }
    }

    private static void ClearVideoCallbacks()
    {
        OnVideoADAwardSuccess = null;
        OnVideoADAwardFailed = null;
        OnShowFailed = null;
    }
    #endregion

    #region Pay
    /// <summary>
    /// Pays for productId (a store product id, or the cp ids "3" unlock all balls, "4"/"5" discount
    /// bundles 1/2) through the SDK. The order's cp param is handed to SDKCallback, which reads the
    /// product back from PlayerPrefs when the SDK answers.
    /// </summary>
    public static void PeldaraPay(string productId)
    {
        orderCount++;
        string cpparam = "cpparam_" + Common.GetNowTimeSecondsSince1970() + "_" + orderCount;
        SDKCallback.instance.curCpparam = cpparam;
        PlayerPrefs.SetString(cpparam, productId);
        PlatformSdk.Pay(productId);
    }

    public static void GetIAPInfo()
    {
        PlatformSdk.GetIAPInfo();
    }

    /// <summary>
    /// A store product paid through the app store: its pack is given, then OnPurchaseSucceed runs
    /// once.
    /// </summary>
    public static void OnPurchaseSucceedCallBack(string productId)
    {
        StoreInventory.GiveItem(productId, 1);
        EventLog.Save(EventLog.EventType.ShopBuySuccess, productId);
        Action succeed = OnPurchaseSucceed;
        OnPurchaseSucceed = null;
        if (succeed != null)
        {
            succeed();
        }
    }

    public static void OnBuyRemoveAdSuccessCallback()
    {
        Game.instance.ButToRemoveAd();
    }

    public static void OnBuyUnlockAllBallSuccessCallback()
    {
        Game.instance.BuyToUnlockAllBall();
    }

    /// <summary>
    /// Gives the goods of the shop's discount bundle with this id.
    /// </summary>
    public static void OnBuyDiscountSuccessCallback(int shopDiscountId)
    {
        ShopDiscountController controller = UnityEngine.Object.FindObjectOfType<ShopDiscountController>();
        ShopDiscount bundle = null;
        if (controller != null)
        {
            bundle = controller.shopDiscounts.Find(d => d.id == shopDiscountId);
        }
        if (bundle == null)
        {
            Debug.LogError("PeldaraSDKHelper: no discount bundle " + shopDiscountId);
            return;
        }
        foreach (GoodsDiscount good in bundle.goods)
        {
            StoreInventory.GiveItem(good.type, good.num);
        }
        new EventLogData().SaveEventData(EventLogData.EventType.BuyDiscount, shopDiscountId.ToString());
        if (CoinShop.instance != null)
        {
            CoinShop.instance.Refresh();
        }
    }
    #endregion

    #region Analytics
    public static void LogEvent(string eventId)
    {
        PlatformSdk.SendEvent(eventId);
    }

    public static void LogEvent(string eventId, string key, string value)
    {
        PlatformSdk.SendEventWithParam(eventId, key, value);
    }

    public static void ItemGot(string itemId, int amount, int price)
    {
        PlatformSdk.ItemPurchase(itemId, amount, price);
    }

    public static void ItemUse(string itemId, int amount)
    {
        PlatformSdk.ItemUse(itemId, amount);
    }

    public static void StartLevel(string level)
    {
        PlatformSdk.SendMissionBegin(level);
    }

    public static void FinishLevel(string level)
    {
        PlatformSdk.SendMissionCompleted(level);
    }

    public static void FailLevel(string level, string cause)
    {
        PlatformSdk.SendMissionFailed(level, cause);
    }

    public static void FinishAchivement(string achievementId)
    {
        PlatformSdk.SendEventWithParam("FinishAchievement", "id", achievementId);
    }

    public static void FinishDailyMission(string missionId)
    {
        PlatformSdk.SendEventWithParam("FinishDailyMission", "id", missionId);
    }

    public static void FinishLoginMission(string missionId)
    {
        PlatformSdk.SendEventWithParam("FinishLoginMission", "id", missionId);
    }
    #endregion
}
