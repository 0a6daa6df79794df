/*
 * Shows one result banner at a time for a win, a loss or a timeout. Each object in showObjects is
 * paired with the type at the same index in typeOfObjects, and Start hides every banner.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultBanner : MonoBehaviour {
	public enum ShowType{
		Win = 0,Lose,TimeOut
	}
	public List<GameObject> showObjects;
	public List<ResultBanner.ShowType> typeOfObjects;
	private Dictionary<ResultBanner.ShowType, GameObject> dictShowObject;
	private bool isShowing;

	private static ResultBanner _instance = null;
	public static ResultBanner Instance { get { return _instance;}}
	
	void Awake(){
		_instance = this;
	}
	
	// Use this for initialization
	void Start () {
		dictShowObject = new Dictionary<ShowType, GameObject>();
		for(var i = 0; i < showObjects.Count; i++){
			// If a type is listed twice, the later object replaces the earlier one.
			dictShowObject[typeOfObjects[i]] = showObjects[i];
		}
		this.Hide();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public bool IsShowing{
		get{
			return isShowing;
		}
	}
	
	public void Show(ShowType showType){
		// Hiding every banner first leaves only the requested one active; when a WinLoseLetters
		// component is present, its letters are shown with 0.5.
		this.Hide ();
		dictShowObject [showType].SetActive (true);
		if (dictShowObject [showType].GetComponent<WinLoseLetters> () != null) {
			dictShowObject [showType].GetComponent<WinLoseLetters> ().Show (0.5f);
		}
		isShowing = true;
	}
	
	public void Hide(){
		foreach (GameObject showObject in this.showObjects) {
			if(showObject.GetComponent<WinLoseLetters>() != null){
				showObject.GetComponent<WinLoseLetters>().Hide();
			}
			showObject.SetActive(false);
		}
		isShowing = false;
	}
}
