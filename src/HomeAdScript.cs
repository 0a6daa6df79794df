/*
 * Grants coins for a rewarded video started from the home button or the no-coin popup.
 * GetFreeCoinAds checks the cooldown against the stored time stamp, logs the click, registers the
 * success and failure callbacks on PeldaraSDKHelper and shows the ad; the SDK's answer runs one of
 * them once. Success pays the amount, stamps the time and shows a reward dialog.
 */
using UnityEngine;

/// <summary>
/// Free coins for a rewarded video: Config.GetAdFreeCoinAmount(best wave) coins, once per
/// Config.GetAdIntervalSeconds("coin").
/// </summary>
public class HomeAdScript : MonoBehaviour
{
    private static HomeAdScript _instance;
    public static HomeAdScript instance
    {
        get
        {
            return _instance;
        }
    }

    public Sprite coinSprite;

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// src is "home" for the home button and "popup" for the no-coin dialog.
    /// </summary>
    public void GetFreeCoinAds(string src = "home")
    {
        // Seconds left before the next ad: last stamp plus interval minus now; for example stamp
        // 1000, interval 600, now 1300 gives 300, so the remaining time is shown and nothing else
        // happens.
        int wait = Game.instance.playerData.freeCoinAdsGotTimestamp + Config.Instance.GetAdIntervalSeconds("coin") - Common.GetCurrentTime();
        if (wait > 0)
        {
            DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["info_title"], Common.FormatSecToTime(wait));
            return;
        }
        EventLog.Save(EventLog.EventType.AdCoin, (src == "popup" ? EventLog.AdCoin.PopupClick : EventLog.AdCoin.HomeClick).ToString());
        // Callbacks must be set before ShowAd, because ShowAd runs the failure callback at once
        // when no ad can be shown.
        PeldaraSDKHelper.OnVideoADAwardSuccess = OnFreeCoinAdSuccess;
        PeldaraSDKHelper.OnVideoADAwardFailed = OnFreeCoinAdFailed;
        PeldaraSDKHelper.ShowAd();
    }

    private void OnFreeCoinAdSuccess()
    {
        int amount = Config.Instance.GetAdFreeCoinAmount(Game.instance.GetHighestRecord());
        EventLog.Save(EventLog.EventType.AdCoin, EventLog.AdCoin.Success.ToString());
        new EventLogData().SaveEventData(EventLogData.EventType.GetAdCoin, amount.ToString());
        Game.instance.playerData.freeCoinAdsCount++;
        Game.instance.playerData.freeCoinAdsGotTimestamp = Common.GetCurrentTime();
        // GiveFreeCoin saves the profile, the count and time stamp with it.
        Game.instance.GiveFreeCoin(amount);
        // The coin header refreshes only when the scene has one.
        if (HeaderUIManager.instance != null)
        {
            HeaderUIManager.instance.Refresh();
        }
        DialogIndicator.instance.ShowRewardDialog(null, coinSprite, amount, LocalizationManager.dictionary["item_coin_name"], LocalizationManager.dictionary["info_title"]);
    }

    private void OnFreeCoinAdFailed()
    {
        DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["ad_award_failed_error"]);
    }
}
