using UnityEngine;

/// <summary>
/// Game side of the U8 SDK: hands the SDK's login, logout and pay results (U8SDKInterface) to the
/// game's SDK receiver, and keeps whether the platform sign-in succeeded.
/// </summary>
public class U8Controller
{
    private static U8Controller _instance;

    public static U8Controller Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new U8Controller();
            }
            return _instance;
        }
    }

    public bool IsLogined { get; private set; }

    private U8Controller()
    {
        U8SDKInterface.Instance.OnLoginResult = SDKCallback.instance.OnLoginResult;
        U8SDKInterface.Instance.OnLogout = SDKCallback.instance.OnLogout;
        U8SDKInterface.Instance.OnLoginFailed = OnLoginFailed;
        U8SDKInterface.Instance.OnPaySuc = SDKCallback.instance.OnPaySuc;
        U8SDKInterface.Instance.OnPayFail = SDKCallback.instance.OnPayFail;
    }

    public void OnLoginSuccess()
    {
        IsLogined = true;
        Debug.Log("U8Controller: login succeeded");
    }

    public void OnLoginFailed()
    {
        IsLogined = false;
        Debug.Log("U8Controller: login failed");
    }
}
