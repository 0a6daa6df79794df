/*
 * A persistent receiver for SDK results that logs each one and forwards ad and purchase outcomes
 * to PeldaraSDKHelper. Instance creates it on first use as a hidden GameObject named
 * "PeldaraAndroidSdkObj" that survives scene loads. The restore and product-request results,
 * together with purchase cancel and failure, are only logged.
 */
using UnityEngine;

public class PeldaraAndroidSdkObj : MonoBehaviour
{

    private static PeldaraAndroidSdkObj instance = null;

    public static PeldaraAndroidSdkObj Instance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("PeldaraAndroidSdkObj");
            // HideAndDontSave keeps the object out of the hierarchy view and out of saved scenes;
            // DontDestroyOnLoad keeps it across scene loads.
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);  
            instance = go.AddComponent<PeldaraAndroidSdkObj>();
        }
        return instance;
    }

    void Start()
    {
        // Also keeps an instance that was not made through Instance across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    public void OnIABSetupFinished(string msg)
	{
		Debug.Log ("OnIABSetupFinished:" + msg);
	}

	/// <summary>
	/// A successful video ad is forwarded and then followed by CouldShowAd, as is a failed one
	/// below.
	/// </summary>
	public void PlayVideoAdSuccessCallback(string msg)
	{
        Debug.Log("PeldaraAndroidSdkObj#PlayVideoAdSuccessCallback: " + msg);
        PeldaraSDKHelper.PlayVideoAdSuccessCallback(msg);
        PeldaraSDKHelper.CouldShowAd();
	}

    private void PlayVideoAdErrorCallback(string msg)
    {
        Debug.Log("PeldaraAndroidSdkObj#PlayVideoAdErrorCallback: " + msg);
        PeldaraSDKHelper.PlayVideoAdErrorCallback(msg);
        PeldaraSDKHelper.CouldShowAd();

        
    }

    private void ShowInterstitialtAdSuccessCallback(string msg)
    {
        PeldaraSDKHelper.ShowInterstitialAdSuccessCallback(msg);
    }

    private void ShowInterstitialAdErrorCallback(string msg)
    {
        PeldaraSDKHelper.ShowInterstitialAdErrorCallback(msg);
    }

    /// <summary>
    /// Only success passes the product id on.
    /// </summary>
    private void PurchaseSucceedCallBack(string productID)
    {
        Debug.Log("PurchaseSucceedCallBack !!");
        PeldaraSDKHelper.OnPurchaseSucceedCallBack(productID);
    }

    private void PurchaseCancelledCallBack()
    {
        Debug.Log("PurchaseCancelledCallBack !!");
    }

    private void PurchaseFailedCallBack()
    {
        Debug.Log("PurchaseFailedCallBack !!");
    }

    private void PurchaseRemoveAdSuccess()
    {
        PeldaraSDKHelper.OnBuyRemoveAdSuccessCallback();
    }

    private void PurchaseUnlockAllBallSuccess()
    {
        PeldaraSDKHelper.OnBuyUnlockAllBallSuccessCallback();
    }

    /// <summary>
    /// The parameterless and string overloads of the product-request callbacks only log.
    /// </summary>
    private void ProductRequestCallback()
    {
        Debug.Log("ProductRequestCallback !!");
    }

    private void ProductRequestFailed()
    {
        Debug.Log("ProductRequestFailed !!");
    }

    private void RestorePurchasesSucceedCallBack()
    {
        Debug.Log("RestorePurchasesSucceedCallBack !!");
    }

    private void RestorePurchasesFinishedCallBack()
    {
        Debug.Log("RestorePurchasesFinishedCallBack !!");
    }

    private void RestorePurchasesFailedCallBack()
    {
        Debug.Log("RestorePurchasesFailedCallBack !!");
    }

    public void ProductRequestCallback(string p)
    {
        Debug.Log("ProductRequestCallback :" + p);
    }

    public void ProductRequestFailed(string p)
    {
        Debug.Log("ProductRequestFailed :" + p);
    }
}
