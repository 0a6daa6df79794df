using UnityEngine;
using Soomla.Store;
using System;
using System.Collections.Generic;
using System.Collections;
#if UNITY_IPHONE && !UNITY_EDITOR
#endif
public class SDKCallback : MonoBehaviour
{
    private static SDKCallback _instance;

    public static SDKCallback instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = GameObject.Find("SDKCallback");
                if (go == null)
                {
                    go = new GameObject("SDKCallback");
                    _instance = go.AddComponent<SDKCallback>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
                else
                {
                    _instance = go.GetComponent<SDKCallback>();
                }
            }
            return _instance;
        }
    }

    private static object _lock = new object();
    private int requestTimes = 0;
    public string curCpparam;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void OnInitSuc()
    {
    }

    public void OnLoginSuc(string userDataStr)
    {
        Debug.Log("Callback->OnLoginSuc:" + userDataStr);
        YijieUserInfo user = parseLoginResult (userDataStr);

        PeldaraSDKHelper.SetRoleData(user);

    }

    private YijieUserInfo parseLoginResult(string str){
        string[] strs = str.Split ('|');
        return new YijieUserInfo{
            gameRoleGender 	= "man",         //游戏选了男生就填man，选了女生就填woman
            zoneId          = "HUAWEI",
            zoneName 		= "HUAWEI",
            gameRoleID 		= strs[0],             //玩家的角色ID
            gameRoleName 	= strs[1],             //玩家的角色名字
            gameRoleLevel 	= strs[2],           //玩家角色的等级 
        };
    }

    #region SDK回调
    public void OnLoginResult(string jsonData)
    {
        Debug.Log("OnLoginResult Callback->OnLoginSuc:" + jsonData);
        JSONObject jsonObject = new JSONObject(jsonData);
        string result = jsonObject["result"].ToString();
        switch (result)
        {
            case "1"://登陆成功

                OnLoginSuc(jsonObject["userinfo"].str);
                break;
        }
    }

    public void OnSwitchLogin()
    { }


    public void OnLogout()
    {
        SceneManager.Instance.ChangeScene("TitleScene");

    }

    public void ExitResult(string result)
    {
        Debug.Log("ExitResult:" + result);
        Debug.Log("ExitResult ####### Application.Quit ");
        Application.Quit();

    }

    public void PayResult(string res)
    {
        Debug.Log("PayResult======" + res);
        JSONObject jsonObject = new JSONObject(res);
        print("PayResult resul:" + jsonObject["result"].str);
        switch (jsonObject["result"].str)
        {
            case "0":
                OnPaySuc();
                break;
            case "1":
                OnPayFail();
                break;
            case "2":
                OnPayCacel();
                break;
        }
    }

    public void OnPaySuc()
    {
        Debug.Log("OnPaySuc!");
        string id = PlayerPrefs.GetString(curCpparam);
        if (id == "3")
        {
            PeldaraSDKHelper.OnBuyUnlockAllBallSuccessCallback();
        }
        else if (id == "4")
        {
            PeldaraSDKHelper.OnBuyDiscountSuccessCallback(1);
        }
        else if (id == "5")
        {
            PeldaraSDKHelper.OnBuyDiscountSuccessCallback(2);
        }
        else
        {
            StoreInventory.BuyItem(id);
            Time.timeScale = 1;
            if (!CoinShop.InGameScene && PeldaraSDKHelper.OnPurchaseSucceed != null)
            {
                print(" OnPurchaseSucceed OnPurchaseSucceed !!!");
                PeldaraSDKHelper.OnPurchaseSucceed();
                PeldaraSDKHelper.OnPurchaseSucceed = null;
            }
        }
    }

    public void OnPayFail()
    {
        DialogIndicator.instance.SetDialogTitle(global::LocalizationManager.dictionary["error_title"]);
        DialogIndicator.instance.SetContent("支付失败！");
        DialogIndicator.instance.ShowDialog(() =>
        {
        }, false);
    }

    public void OnPayCacel()
    {
    }
    public void OnShareSuccess(string data)
    {
    }
    public void OnShareFailed(string data)
    {
    }

    public void OnLoginFailed()
    {
    }
    #endregion

    private static Dictionary<string, int> ob;
    private static Dictionary<string, int> oc;

    private void showLog(string title, string message)
    {
        Debug.Log("title: " + title + ", message: " + message);
    }

    public static long GetTimeStamp()
    {
        TimeSpan cha = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0));
        long t = Convert.ToInt64(cha.TotalSeconds);

        return t;
    }

    private static DialogIndicator.DialogCloseDelegate od;

    IEnumerator WaitToEnableTouch()
    {
        while (Application.loadedLevelName.CompareTo("TitleScene") != 0)
        {
            yield return null;
        }

        yield return null;
        
        while (FindObjectOfType<TouchToStartLabelController>() == null)
        {
            yield return null;
        }

        yield return null;

        TouchToStartLabelController startController = FindObjectOfType<TouchToStartLabelController>();
        if (startController)
        {
            startController.EnableTouchScreen();
        }
    }

    IEnumerator WaitToPressStart()
    {
        while (Application.loadedLevelName.CompareTo("TitleScene") != 0)
        {
            yield return null;
        }

        yield return null;

        while (FindObjectOfType<TouchToStartLabelController>() == null)
        {
            yield return null;
        }

        yield return null;

        TouchToStartLabelController startController = FindObjectOfType<TouchToStartLabelController>();
        if (!startController.CanClick)
        {
            ProcessingPanel.instance.Show();
            while (!startController.CanClick)
            {
                yield return null;
            }

            ProcessingPanel.instance.Hide();
        }

        if (startController)
        {
            startController.OnPressed();
        }
    }
}
