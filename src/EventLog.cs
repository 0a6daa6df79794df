/*
 * Forwards game analytics events to PeldaraSDKHelper through static methods, with enums naming the
 * events and their sub-actions. Save joins the event type's name and a free data string into one
 * event id. SaveWithParameters sends the type name and one key/value pair separately. The item,
 * level, achievement and mission methods pass their arguments through unchanged.
 */
using UnityEngine;

/// <summary>
/// Thin wrappers that forward analytics events to PeldaraSDKHelper.
/// </summary>
public class EventLog {
    /// <summary>
    /// Save does not use this separator, so any separation inside the data string comes from what
    /// the caller passes in.
    /// </summary>
    public const string DATA_STR_SEPARATOR = "|";
    public const string EVENT_ID_STR_SEPARATOR = "_";

    public enum EventType {
        InitPlayData,
        ViewStartComic,
        ViewComic,
        StartPlay,
        ButtonClick,
        AdCoin,
        AdStamina,
        AdOpenBox,
        FinishAchievement,
        ShopBuy,
        ShopBuySuccess,
        UnlockCatBall,
        UpgradeCatBall,
        TimeoutRevive,
        DieRevive,
        RefreshFragment,
        FinishLoginMission,
        FinishDailyMission,
        SwitchBall,
        UseSkill,
        Tutorial,
    }

    public enum ButtonClick {
        Base,
        HomePlay,
        WaveMapOk,
        InGamePause,
        InGameCancelPause,
        InGamePauseRetire,
        DieRanking,
        TimeoutRanking,
        WinRanking,
        HomeRanking,
        Shop,
        ShopCoin,
        ShopRuby,
        ShopStamina,
        HomeCat1,
        HomeCat2,
        HomeAchievement,
        ConfigStaff,
        ConfigSupport,
        ConfigSocial,
        TianTiChallenge,
    }

    public enum AdCoin {
        HomeClick,
        PopupClick,
        Success,
    }

    public enum AdStamina {
        PopupClick,
        Success,
    }

    public enum AdOpenBox {
        ResultClick,
        AdSuccess,
        OpenBox,
    }

    public enum TimeoutRevive {
        Ad,
        Ruby,
        Item,
    }

    public enum WaveResultCause
    {
		Lose,
		Timeout,
        Retire,
        Deleted
    }

    public enum DieRevive {
        Ad,
        Ruby,
        Item,
    }

    public enum RefreshFragment {
        Ad,
        Ruby,
    }

	/// <summary>
	/// Builds "&lt;TypeName&gt;_&lt;data&gt;": Save(EventType.ButtonClick, "HomePlay") logs
	/// "ButtonClick_HomePlay". With the default empty data the id still ends in the separator, as
	/// in "StartPlay_".
	/// </summary>
	public static void Save(EventType type, string data = "") {
        string logStr = "";
        logStr += type.ToString() + EVENT_ID_STR_SEPARATOR;
        logStr += data;
        PeldaraSDKHelper.LogEvent(logStr);
    }

    /// <summary>
    /// Unlike Save, the event name stays exactly the enum name and the detail travels as a
    /// parameter, so every call of one type logs under one name.
    /// </summary>
    public static void SaveWithParameters(EventType type, string key, string value)
    {
        PeldaraSDKHelper.LogEvent(type.ToString(), key, value);
    }

    /// <summary>
    /// price is 0 when the caller omits it; all three values go to the helper as given.
    /// </summary>
    public static void ItemGot(string itemId, int amount, int price = 0)
    {
        PeldaraSDKHelper.ItemGot(itemId, amount, price);
    }

    public static void ItemUse(string itemId, int amount)
    {
        PeldaraSDKHelper.ItemUse(itemId, amount);
    }

    public static void StartLevel(string level)
    {
        PeldaraSDKHelper.StartLevel(level);
    }

    public static void FinishLevel(string level)
    {
        PeldaraSDKHelper.FinishLevel(level);
    }

    public static void FailLevel(string level, string cause)
    {
        PeldaraSDKHelper.FailLevel(level, cause);
    }

    public static void FinishAchivement(string achiveId)
    {
        PeldaraSDKHelper.FinishAchivement(achiveId);
    }

    public static void FinishDailyMission(string missionId)
    {
        PeldaraSDKHelper.FinishDailyMission(missionId);
    }

    public static void FinishLoginMission(string missionId)
    {
        PeldaraSDKHelper.FinishLoginMission(missionId);
    }
}
