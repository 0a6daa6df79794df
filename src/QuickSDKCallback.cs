/*
 * Creates or finds a persistent GameObject named QuickSDKCallback and uses its public methods as
 * event handlers. Login success builds a role record from the returned JSON and passes it to
 * QuickSDKEventHandler. The other handlers relay login results, logout, payment, share and
 * login-failure events to the matching delegates on U8SDKInterface.Instance, skipping any that are
 * unset. InitCallback must run before events arrive so that the named object exists.
 */
using LitJson;
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuickSDKCallback : MonoBehaviour
{
	private static object _lock = new object();
	private static QuickSDKCallback _instance;

	/// <summary>
	/// The lock lets concurrent first calls create only one instance. If a scene object with that
	/// name already exists, its component is reused, and that object is not marked
	/// DontDestroyOnLoad here. If the object lacks the component, _instance stays null and the next
	/// call searches again.
	/// </summary>
	public static QuickSDKCallback InitCallback()
	{
		lock (_lock)
		{
			if (_instance == null)
			{
				GameObject callbackObject = GameObject.Find("QuickSDKCallback");
				if (callbackObject == null)
				{
					callbackObject = new GameObject("QuickSDKCallback");
					_instance = callbackObject.AddComponent<QuickSDKCallback>();
					DontDestroyOnLoad(_instance.gameObject);
				}
				else
				{
					_instance = callbackObject.GetComponent<QuickSDKCallback>();
				}
			}
		}
		return _instance;
	}

	public void OnInitSuc()
	{
	}

	/// <summary>
	/// Expects JSON with nickname, openid, sex and headimgurl; a missing or null field makes the
	/// indexing or ToString throw.
	/// </summary>
	public void OnLoginSuc(string userDataStr)
	{

		Debug.Log ("Callback->OnLoginSuc"+userDataStr);
		JsonData json = JsonMapper.ToObject(userDataStr);
	
		string name = json["nickname"].ToString();
		string openid = json["openid"].ToString();
		string sex = json["sex"].ToString(); //性别
		string url = json["headimgurl"].ToString(); //头像Url
	
		// Only the openid, nickname, head image URL, gender and creation time come from the login
		// data; every other field is a fixed value.
		quicksdk.GameRoleInfo info = new quicksdk.GameRoleInfo();
		info.gameRoleBalance = "0";
		info.gameRoleID = openid;
		info.gameRoleLevel = "1";
		info.gameRoleName = name; 
		info.partyName = url; //这里用partyName传递头像Url
		info.serverID = "1";  //必填
		info.serverName = "火星服务器";
		info.vipLevel = "1";       //必填
		// Set to the current time on every login, not to a stored creation time.
		info.roleCreateTime = GetTimeStamp().ToString(); //角色创建时间
		info.gameRoleGender = sex;
		info.gameRolePower = "10";
		info.partyId = "2";
		info.professionId = "11";
		info.profession = "法师";
		info.partyRoleId = "1";
		info.partyRoleName = "帮主";
		info.friendlist = "无";
		QuickSDKEventHandler.Instance.onCreatRole(info);
	}

	//获取当前时间戳
	public static long GetTimeStamp()
	{
		// Whole seconds since the Unix epoch in UTC. Convert.ToInt64 rounds fractional seconds to
		// the nearest whole second instead of truncating them.
		TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
		long timeStamp = Convert.ToInt64(ts.TotalSeconds);
		return timeStamp;
	}
	public void OnLoginResult(string jsonData)
	{
		if(U8SDKInterface.Instance.OnLoginResult != null)
		{
			U8SDKInterface.Instance.OnLoginResult(jsonData);
		}
	}

	// 返回的是进入SDK界面
	public void OnSwitchLogin()
	{
		// Uses the same OnLogout delegate as OnLogout, so a switch-login is handled as a logout.
		if(U8SDKInterface.Instance.OnLogout != null)
		{
			U8SDKInterface.Instance.OnLogout();
		}
	}

	public void OnLogout()
	{
		if(U8SDKInterface.Instance.OnLogout != null)
		{
			U8SDKInterface.Instance.OnLogout();
		}
	}

	public void OnPaySuc()
	{
		if(U8SDKInterface.Instance.OnPaySuc != null)
		{
			U8SDKInterface.Instance.OnPaySuc();
		}
	}

	public void OnPayFail()
	{
		if(U8SDKInterface.Instance.OnPayFail != null)
		{
			U8SDKInterface.Instance.OnPayFail();
		}
	}

	public void OnInitFail()
	{
	}


	public void OnShareSuccess(string data)
	{
		if (U8SDKInterface.Instance.OnShareSuccess != null)
		{
			U8SDKInterface.Instance.OnShareSuccess(data);
		}
	}

	public void OnShareFailed(string data)
	{
		if (U8SDKInterface.Instance.OnShareFailed != null)
		{
			U8SDKInterface.Instance.OnShareFailed(data);
		}
	}

	public void OnLoginFailed()
	{
		if (U8SDKInterface.Instance.OnLoginFailed != null)
		{
			U8SDKInterface.Instance.OnLoginFailed();
		}
	}

    private U8LoginResult parseLoginResult(string str)
    {
        var obj = MiniJSON_U8.Json.Deserialize(str);
        if(obj != null)
        {
            var dic = obj as Dictionary<string,object>;
            U8LoginResult loginResult = new U8LoginResult();
            if(dic.ContainsKey("isSuc"))
            {
                loginResult.isSuc = Boolean.Parse((dic["isSuc"]).ToString());
            }
            if(dic.ContainsKey("isSwitchAccount"))
            {
                loginResult.isSwitchAccount = Boolean.Parse((dic["isSwitchAccount"]).ToString());
            }
            if(dic.ContainsKey("userID"))
            {
                loginResult.userID = dic["userID"].ToString();
            }
            if(dic.ContainsKey("sdkUserID"))
            {
                loginResult.sdkUserID = dic["sdkUserID"].ToString();
            }
            if(dic.ContainsKey("username"))
            {
                loginResult.username = dic["username"].ToString();
            }
            if(dic.ContainsKey("sdkUsername"))
            {
                loginResult.sdkUsername = dic["sdkUsername"].ToString();
            }
            if(dic.ContainsKey("token"))
            {
                loginResult.token = dic["token"].ToString();
            }
            if(dic.ContainsKey("extension"))
            {
                loginResult.extension = dic["extension"].ToString();
            }

            return loginResult;
        }

        return null;
    }
}
