/*
 * Controls the watch-an-ad reward panel. It registers itself as the static instance and hides
 * itself on Start. When shown, it fills in the coin reward for the player's highest record and
 * plays the parent Animator's show trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelToWatchAd : MonoBehaviour {

	private Animator panelAnimator;
    private Text AddCoinNumText;

	private static PanelToWatchAd _instance;
	public static PanelToWatchAd Instance
	{
		get 
		{
			return _instance;
		}
	}

	void Awake()
	{
		// Set in Awake, so Instance stays valid after Start deactivates the object; before Awake
		// runs it is null.
		_instance = this;
		panelAnimator = transform.parent.GetComponent<Animator> ();
        AddCoinNumText=transform.FindChild("CoinText").GetComponent<Text>();
	}
	// Use this for initialization
	void Start () {
		DeactivePanel ();
	}

	/// <summary>
	/// Deactives the panel.
	/// </summary>
	public void DeactivePanel()
	{
		gameObject.SetActive (false);
	}

	public void ShowPanel()
	{
		ActivePanel ();
        AddCoinNumText.text = "+" + Config.Instance.GetAdFreeCoinAmount(Game.instance.GetHighestRecord()).ToString()+"金币";
		panelAnimator.SetTrigger ("Trigger_show_ToWatchAd");
		// Showing this panel closes the recommend ad, and Hide shows it again.
		PeldaraSDKHelper.CloseRecommendAd ();
	}

	public void Hide()
	{
		panelAnimator.SetTrigger ("Trigger_hide_ToWatchAd");
		PeldaraSDKHelper.ShowRecommendAd ();
	}

	public void ActivePanel()
	{
		gameObject.SetActive (true);
	}

	public void OnShowAdFinished()
	{
		Hide ();
	}

}
