/*
 * Singleton overlay that covers the screen with a localized "processing" label on a dark backdrop,
 * or, in its transparent variant, an invisible backdrop with no label. Awake registers the
 * instance and hides the panel, and callers then reach it through instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProcessingPanel : MonoBehaviour {
	private static ProcessingPanel _instance;
	public static ProcessingPanel instance{
		get{
			return _instance;
		}
	}
	
	void Awake(){
		_instance = this;
		Hide();
	}
	// Use this for initialization
	void Start () {

		InitPanelProcessing();

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	
	public void ShowTransparentProcessing ()
	{
		InitPanelProcessing ();
		Color newAlpha = new Color (0, 0, 0, .0f);
		transform.GetComponent<Image>().color = newAlpha;

		transform.FindChild ("Text").gameObject.SetActive (false);
		transform.gameObject.SetActive (true);
	}

	public void HideTransparentProcessing()
	{
		// The label is turned back on here so that a later Show or plain activation still has its
		// text.
		transform.FindChild ("Text").gameObject.SetActive (true);
		transform.gameObject.SetActive (false);
	}

	public void InitPanelProcessing()
	{
		transform.FindChild("Text").GetComponent<Text>().text = LocalizationManager.dictionary["processing"];
	}
	
	public void Show()
	{
		InitPanelProcessing ();
		Color newAlpha = new Color (0, 0, 0, 0.7764706f);
		transform.GetComponent<Image>().color = newAlpha;
		transform.FindChild("Text").gameObject.SetActive(true);
		transform.gameObject.SetActive(true);
	}
	
	public void Hide(){
		transform.gameObject.SetActive(false);
	}
}
