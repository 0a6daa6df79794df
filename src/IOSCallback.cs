/*
 * Receives ad and purchase result callbacks and routes them. Video and interstitial ad outcomes
 * and a purchase success pass their string on to PeldaraSDKHelper. Purchase cancel or failure,
 * product requests and restores only write a log line. Awake keeps the object alive across scene
 * loads so these handlers stay reachable.
 */
using UnityEngine;

public class IOSCallback : Singleton<IOSCallback>
{
	/// <summary>
	/// 播放视频广告成功回调
	/// </summary>
    private void PlayVideoAdSuccessCallback(string msg)
    {
        // Each ad callback forwards the native message string unchanged to PeldaraSDKHelper.
        PeldaraSDKHelper.PlayVideoAdSuccessCallback(msg);
    }

	/// <summary>
	/// 播放视频广告失败回调
	/// </summary>
	private void PlayVideoAdErrorCallback(string msg)
	{
		PeldaraSDKHelper.PlayVideoAdErrorCallback (msg);
	}

	/// <summary>
	/// 显示插屏广告回调
	/// </summary>
	private void ShowInterstitialtAdSuccessCallback(string msg)
	{
		PeldaraSDKHelper.ShowInterstitialAdSuccessCallback (msg);
	}

	/// <summary>
	/// 显示插屏广告失败回调
	/// </summary>
	private void ShowInterstitialAdErrorCallback(string msg)
	{
		PeldaraSDKHelper.ShowInterstitialAdErrorCallback(msg);
	}

	/// <summary>
	/// Logs first, then hands the product identifier to PeldaraSDKHelper; this is the only purchase
	/// callback here that does more than log.
	/// </summary>
	private void PurchaseSucceedCallBack(string productID)
	{
		Debug.Log ("PurchaseSucceedCallBack !!");
		PeldaraSDKHelper.OnPurchaseSucceedCallBack (productID);
	}

	private void PurchaseCancelledCallBack()
	{
		Debug.Log ("PurchaseCancelledCallBack !!");
	}

	private void PurchaseFailedCallBack()
	{
		Debug.Log ("PurchaseFailedCallBack !!");
	}

	private void ProductRequestCallback()
	{
		Debug.Log ("ProductRequestCallback !!");
	}

	private void ProductRequestFailed()
	{
		Debug.Log ("ProductRequestFailed !!");
	}

	private void RestorePurchasesSucceedCallBack()
	{
		Debug.Log ("RestorePurchasesSucceedCallBack !!");
	}

	private void RestorePurchasesFinishedCallBack()
	{
		Debug.Log ("RestorePurchasesFinishedCallBack !!");
	}

	private void RestorePurchasesFailedCallBack()
	{
		Debug.Log ("RestorePurchasesFailedCallBack !!");
	}

	/// <summary>
	/// Overloads of the parameterless product-request handlers; these take a string and add it to
	/// the log line.
	/// </summary>
	public void ProductRequestCallback(string p)
	{
		Debug.Log ("ProductRequestCallback :" + p);
	}

	public void ProductRequestFailed(string p)
	{
		Debug.Log ("ProductRequestFailed :" + p);
	}



    void Awake()
    {
        // Surviving scene changes keeps this one object findable by the Singleton lookup after the
        // first scene is unloaded.
        GameObject.DontDestroyOnLoad(this.gameObject);
    }
}
