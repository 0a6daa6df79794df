/*
 * Abstract base for components that store data in PlayerPrefs. The get, set, delete and key
 * helpers pass straight through to PlayerPrefs. The object survives scene loads, so its pause and
 * quit hooks write PlayerPrefs to disk. Subclasses supply Load.
 */
using UnityEngine;
using System;

public abstract class Persistence : MonoBehaviour {
	protected bool dirty;
	
	public abstract void Load();
	
	/// <summary>
	/// A subclass that overrides Awake must call base.Awake, or the object will not survive scene
	/// loads.
	/// </summary>
	public virtual void Awake() 
        {
		DontDestroyOnLoad(gameObject);
	} 
	
	public void SetInt(String key, int value) 
        {
		PlayerPrefs.SetInt(key, value);
	} 
	
	public void SetFloat(String key, float value) 
        {
		PlayerPrefs.SetFloat(key, value);
	} 
	
	public void SetString(String key, String value) 
        {
		PlayerPrefs.SetString(key, value);
	} 

	
	/// <summary>
	/// A missing key returns 0, 0f or an empty string; use HasKey to tell an absent value from a
	/// stored default.
	/// </summary>
	public int GetInt(String key) 
        {
		int temp = PlayerPrefs.GetInt(key);
		return temp;
	} 
	
	public float GetFloat(String key) 
        {
		float temp = PlayerPrefs.GetFloat(key);
		return temp;
	} 
	
	public String GetString(String key)
        {
		String temp = PlayerPrefs.GetString(key);
		return temp;
	}

	public void Delete(string key)
	{
		PlayerPrefs.DeleteKey (key);
	}
    
	public bool HasKey(string key)
	{
		return PlayerPrefs.HasKey (key);
	}
    
	public void Save() 
        {
		PlayerPrefs.Save ();
	}
    
	public void Nuke() 
        {
		PlayerPrefs.DeleteAll();
	}
	
	public void OnApplicationPause(bool paused) 
        {
		if (paused) 
		{
			Save();
		}
	}
	
	public void OnApplicationQuit() 
        {
		Save();
	}
}
