/*
 * Sends GET or form POST requests to method URLs under a server root and passes each result to a
 * callback, with an optional cache per method. A method is cached only after
 * SetCacheUpdateInterval gives it a positive interval. Request then serves a fresh cached response
 * without a network call and stores successful responses. The first instance is kept across
 * scenes, and later ones destroy themselves.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;


public class RemoteRequest : MonoBehaviour {

	public bool isEnableLog = false;

	Dictionary<string, string> responseCached;
	Dictionary<string, float> cacheUpdateInterval;
	Dictionary<string, float> cacheLastUpdateTime;

	string serverRoot = "http://203.0.113.25:8080/thinkphp/index.php/Home/Index/";

	public delegate void DelegateIntString(ResultCode result, string jsonString);

	public enum ResultCode
	{
		Success = 0,
		Fail,
	}

	private static RemoteRequest _instance = null;
	public static RemoteRequest Instance { get {
			return _instance;
		} }

	void Awake() {
		if (_instance != null) {
			Destroy (gameObject);
			return;
		}
		DontDestroyOnLoad (gameObject);
		_instance = this;
		responseCached = new Dictionary<string, string> ();
		cacheUpdateInterval = new Dictionary<string, float> ();
		cacheLastUpdateTime = new Dictionary<string, float> ();
	}

	/// <summary>
	/// Registering also empties the cache entry, with -1 marking it as never filled. An interval of
	/// 0 or less turns caching off for that method.
	/// </summary>
	public void SetCacheUpdateInterval(string methodName, float time) {
		cacheUpdateInterval [methodName] = time;
		responseCached [methodName] = null;
		cacheLastUpdateTime [methodName] = -1.0F;
	}

	public void ClearCaches() {
		foreach (var i in cacheUpdateInterval.Keys) {
			responseCached [i] = null;
			cacheLastUpdateTime [i] = -1.0F;
		}
	}

	public void SetServerRoot(string url) {
		serverRoot = url;
	}
	public string TryGetCache(string key) {
		// With an interval of 30 and a last update at 100, a call at 125 returns the cached text,
		// while one at 131 returns null.
		if (cacheUpdateInterval.ContainsKey (key) && cacheUpdateInterval [key] > 0) {
			if (cacheLastUpdateTime [key] < 0) {
				// never updated
				return null;
			}
			if (Time.time > cacheLastUpdateTime [key] + cacheUpdateInterval [key]) {
				// outdated
				return null;
			}
			return responseCached [key];
		}
		return null;
	}

	public void TryUpdateCache(string key, string value) {
		if (cacheUpdateInterval.ContainsKey (key) && cacheUpdateInterval [key] > 0) {
			cacheLastUpdateTime [key] = Time.time;
			responseCached [key] = value;
		}
	}

	/// <summary>
	/// Run as a coroutine. A cache hit calls onFinished at once and sends nothing. A failed request
	/// passes the error text and leaves the cache unchanged.
	/// </summary>
	public IEnumerator Request(string methodName, WWWForm methodParams,  DelegateIntString onFinished) {
			
		string response = TryGetCache (methodName);
		if (response != null) {
			onFinished (ResultCode.Success, response);
			//caches not expired, skip sending request to server
			yield break;
		}

		string url = serverRoot + methodName;

		WWW www;
		if (methodParams != null) {
			
			Hashtable headers = methodParams.headers;
			headers["Content-Type"] = "application/json";

			www = new WWW (url, methodParams);
		} else {
			
			www = new WWW (url);
		}

		yield return www;
		print ("www end :");
		if (www.error != null) {
			onFinished (ResultCode.Fail , www.error.ToString() );
		} else {
			TryUpdateCache (methodName, www.text);
			onFinished(ResultCode.Success, www.text);
		}

	}
}
