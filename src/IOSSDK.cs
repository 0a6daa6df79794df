using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Thin wrapper over functions linked into the iOS player; these entry points exist only in an iOS
/// build, so calls elsewhere fail to resolve.
/// </summary>
public class IOSSDK : MonoBehaviour {
    private static IOSSDK instance;

	/// <summary>
	/// 设置当前玩家的等级
	/// </summary>
    [DllImport("__Internal")]
    private static extern void _SetPlayerLevel(int level);

	/// <summary>
	/// 进行一次自定义事件统计
	/// </summary>
	/// <param name="eventId">Event identifier.</param>
    [DllImport("__Internal")]
    private static extern void _SendEvent(string eventId);

	/// <summary>
	/// 进行一次自定义事件统计. 可以传入参数
	/// </summary>
	/// <param name="eventId">Event identifier.</param>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
    [DllImport("__Internal")]
    private static extern void _OSendEventWithParam(string eventId, string key, string value);

	/// <summary>
	/// 虚拟道具消费
	/// 记录玩家在游戏中的虚拟货币消费，便于统计游戏中虚拟道具的使用频率
	/// </summary>
	/// <param name="itemId">Item identifier.</param>
	/// <param name="amount">Amount.</param>
	/// <param name="price">Price.</param>
    [DllImport("__Internal")]
    private static extern void _ItemPurchase(string itemId, int amount, int price);

	/// <summary>
	/// 开始任务统计
	/// 记录游戏中任务事件的开始
	/// </summary>
	/// <param name="missionId">Mission identifier.</param>
    [DllImport("__Internal")]
    private static extern void _SendMissionBegin(string missionId);

	/// <summary>
	/// 完成任务统计
	/// 记录游戏中任务事件的完成
	/// </summary>
	/// <param name="missionId">Mission identifier.</param>
    [DllImport("__Internal")]
    private static extern void _SendMissionCompleted(string missionId);

	/// <summary>
	/// 游戏任务统计
	/// 记录游戏中任务事件的失败
	/// </summary>
	/// <param name="missionId">Mission identifier.</param>
    [DllImport("__Internal")]
    private static extern void _SendMissionFailed(string missionId);

	/// <summary>
	/// 检测是否有广告可以播放
	/// </summary>
    [DllImport("__Internal")]
    private static extern bool _CouldShowAd();

	/// <summary>
	/// 播放视频广告
	/// </summary>
    [DllImport("__Internal")]
    private static extern void _PlayVideoAd();

	/// <summary>
	/// 播放插屏广告
	/// </summary>
	[DllImport("__Internal")]
	private static extern void _ShowInterstitialAd();

	/// <summary>
	/// IAP 支付
	/// </summary>
	/// <param name="productID">Product I.</param>
    [DllImport("__Internal")]
    private static extern void _PayIAP(string productID);

	/// <summary>
	/// 获取IAP 信息
	/// </summary>
	[DllImport("__Internal")]
	private static extern void _GetIAPInfo();


    /// <summary>
    /// Creates the wrapper with new instead of AddComponent, so it is not attached to any
    /// GameObject; only the static native calls are used, so no Unity lifecycle is needed. Not
    /// thread-guarded.
    /// </summary>
    public static IOSSDK GetInstance()
    {
        if (instance == null)
        {
            instance = new IOSSDK();
        }

        return instance;
    }

    /// <summary>
    /// 设置当前玩家的等级
    /// </summary>
    /// <param name="level"></param>
    public void SetPlayerLevel(int level)
    {
        _SetPlayerLevel(level);
    }

    /// <summary>
    /// 进行一次自定义事件统计
    /// </summary>
    /// <param name="eventId"></param>
    public void SendEvent(string eventId)
    {
        _SendEvent(eventId);
    }

    /// <summary>
    /// 进行一次自定义事件统计. 可以传入参数
    /// </summary>
    /// <param name="eventId"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void SendEventWithParam(string eventId, string key, string value)
    {
        // The native entry point is named _OSendEventWithParam, not _SendEventWithParam; the
        // managed name differs from the native symbol.
        _OSendEventWithParam(eventId, key, value);
    }

    /// <summary>
    /// 虚拟道具消费
    /// 记录玩家在游戏中的虚拟货币消费，便于统计游戏中虚拟道具的使用频率
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="amount"></param>
    /// <param name="price"></param>
    public void ItemPurchase(string itemId, int amount, int price)
    {
        // Amount and price are passed as plain ints; no range or sign check is made here.
        _ItemPurchase(itemId, amount, price);
    }

    /// <summary>
    /// 开始任务统计
    /// 记录游戏中任务事件的开始
    /// </summary>
    /// <param name="missionId"></param>
    public void SendMissionBegin(string missionId)
    {
        _SendMissionBegin(missionId);
    }

    /// <summary>
    /// 完成任务统计
    /// 记录游戏中任务事件的完成
    /// </summary>
    /// <param name="missionId"></param>
    public void SendMissionCompleted(string missionId)
    {
        _SendMissionCompleted(missionId);
    }

    /// <summary>
    /// 游戏任务统计
    /// 记录游戏中任务事件的失败
    /// </summary>
    /// <param name="missionId"></param>
    public void SendMissionFailed(string missionId)
    {
        _SendMissionFailed(missionId);
    }

    /// <summary>
    /// 检测是否有广告可以播放
    /// </summary>
    /// <returns></returns>
    public bool CouldShowAd()
    {
        // Lets callers check ad availability before PlayVideoAd, because playing when none is
        // ready reports through the error callback instead.
        return _CouldShowAd();
    }

    /// <summary>
    /// 播放视频广告
    /// </summary>
    public void PlayVideoAd()
    {
        _PlayVideoAd();
    }

	/// <summary>
	/// 播放插屏广告
	/// </summary>
	public void ShowInterstitialAd()
	{
		_ShowInterstitialAd ();
	}

	/// <summary>
	/// IAP 支付
	/// </summary>
	/// <param name="productID">Product ID</param>
    public void PayIAP(string productID)
    {
        // The result arrives asynchronously through IOSCallback.PurchaseSucceedCallBack, not as a
        // return value.
        _PayIAP(productID);
    }

	/// <summary>
	/// 获取IAP 信息
	/// </summary>
    public void GetIAPInfo()
    {
        // Product information comes back through IOSCallback.ProductRequestCallback or
        // ProductRequestFailed.
        _GetIAPInfo();
    }
}
