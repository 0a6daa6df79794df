/*
 * Readies the stage-select panels when enabled in StageSelectScene. It activates every direct
 * child, finds the panels by name, shows MDialog and moves the panels to their parent's origin.
 * ShowToWatchAdPanel fires the show trigger on the PanelToWatchAd instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelManager :Singleton<PanelManager>{

	GameObject panelProcess;
	GameObject panelToturial;
    GameObject panelCover;
    GameObject waveMap;
    GameObject panelToWatchAd;
    GameObject mDialog;

	void OnEnable()
	{
		if (Application.loadedLevelName.Equals("StageSelectScene")) {
			foreach(Transform t in this.transform)
			{
				// Children are activated before InitPanel because GameObject.Find returns active
				// objects only. An inactive panel would come back null, and ResetPosition would
				// fail on it.
				t.gameObject.SetActive(true);
			}
			InitPanel();
		}
	}

	public void InitPanel()
	{
		panelProcess=GameObject.Find("Panel_process");
		panelToturial=GameObject.Find("PanelTutorial");
        panelCover=GameObject.Find("Panel_Cover");
		waveMap = GameObject.Find("WaveMap");
        panelToWatchAd=GameObject.Find("Panel_ToWatchAd");
		mDialog = GameObject.Find ("MDialog");

        mDialog.SetActive(true);

		ResetPosition ();
	}

	/// <summary>
	/// Resets the position.
	/// </summary>
	void ResetPosition()
	{
		panelProcess.transform.localPosition = Vector3.zero;
		panelToturial.transform.localPosition = Vector3.zero;
        panelCover.transform.localPosition = Vector3.zero;
		waveMap.transform.localPosition = Vector3.zero;
        panelToWatchAd.transform.localPosition=Vector3.zero;
	}

    /// <summary>
    /// Shows the To watch ad panel.动画调用
    /// </summary>
    public void ShowToWatchAdPanel()
    {
        // Uses the Animator on the panel's own object, while PanelToWatchAd.ShowPanel triggers its
        // parent's Animator.
        PanelToWatchAd.Instance.GetComponent<Animator>().SetTrigger("Trigger_show_ToWatchAd");
    }
	
}
