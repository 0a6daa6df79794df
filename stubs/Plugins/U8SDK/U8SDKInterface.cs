// Plugin stand-in: U8SDK (U8SDKInterface and its data types): game data is logged, a share (data types 101, 103) succeeds.
using System;
using UnityEngine;

public class U8ExtraGameData
{
    public int dataType;
    public string roleID;
    public string roleName;
    public string roleLevel;
    public string serverName;
}

public class U8LoginResult
{
    public bool isSuc;
    public bool isSwitchAccount;
    public string userID;
    public string sdkUserID;
    public string username;
    public string sdkUsername;
    public string token;
    public string extension;
}

public class U8SDKInterface
{
    private static readonly U8SDKInterface instance = new U8SDKInterface();

    // Raised by the game's QuickSDKCallback receiver when the native side answers.
    public Action<string> OnLoginResult;
    public Action OnLogout;
    public Action OnLoginFailed;
    public Action OnPaySuc;
    public Action OnPayFail;
    public Action<string> OnShareSuccess;
    public Action<string> OnShareFailed;

    public static U8SDKInterface Instance
    {
        get { return instance; }
    }

    // Data types 101 (QQ) and 103 (Tencent Weibo) are share requests: the share succeeds, answered with
    // OnShareSuccess("0") on the "QuickSDKCallback" object. Other data types are role reports, only logged.
    public void SubmitGameData(U8ExtraGameData data)
    {
        Debug.Log("U8SDK: game data " + data.dataType + " role " + data.roleID + " " + data.roleName + " "
            + data.roleLevel + " " + data.serverName);
        if (data.dataType == 101 || data.dataType == 103)
        {
            NativeBridge.Send("QuickSDKCallback", "OnShareSuccess", "0");
        }
    }
}
