/*
 * Rate prompt. CanShowRatePanel decides whether the prompt may appear. ShowPanel plays the
 * parent's show trigger and then, one second later, this object's own RateActivate animation. The
 * Yes and No handlers set rateFlag, save the player data, log the answer and animate the panel
 * away. Yes also opens the store review page after a short delay, using the older link form when
 * the iOS version is below 7.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class RateScript : MonoBehaviour {
	public const string RATE_URL = "itms-apps://itunes.apple.com/app/idYOUR_APP_ID";
	public const string RATE_URL_OLD = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APP_ID";
	private static RateScript _instance;
	public static RateScript instance{
		get{
			return _instance;
		}
	}

    private Animator panelAnimator;
	
	void Awake(){
		_instance = this;
	}
	// Use this for initialization
	void Start () {
		Init();
        // The show and hide triggers go to the parent's Animator, which is cached here. ShowPanel
        // and both click handlers rely on Start having run first.
        panelAnimator = transform.parent.GetComponent<Animator>();
		DeactivePanel();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Init(){
		transform.Find("Desc").GetComponent<Text>().text = LocalizationManager.dictionary["rate_description"];
	}

    public void DeactivePanel()
    {
        this.gameObject.SetActive(false);
    }

	public void ActivePanel(){
		this.gameObject.SetActive(true);
	}
	
	public bool CanShowRatePanel(){
        // Any single condition blocks the prompt: rateFlag already 1, free coins at most 1, plays
        // at most 3, home not interactive, a pending notification, or highest unlocked level at
        // most 10. For example, playCount 3 returns false and 4 passes this check.
        if (Game.instance.playerData.rateFlag == 1 || 
            Game.instance.playerData.freeCoinCount <= 1 || 
            Game.instance.playerData.playCount <= 3 || 
            !Game.instance.IsHomeInteractive() ||
            NotificationCtrl.Instance.hasNotification() ||
            Game.instance.GetHighestUnlocked() <= 10) {
            return false;
        }
        return true;
	}
	
	public void ShowPanel(){
        Init();
        panelAnimator.SetTrigger("Trigger_show_rate");
        StartCoroutine(CrossFadeToRateAnimation());
    }

    IEnumerator CrossFadeToRateAnimation()
    {
        // The one-second wait gives the parent's show animation time before this panel's
        // RateActivate trigger fires.
        yield return new WaitForSeconds(1);
        GetComponent<Animator>().SetTrigger("RateActivate");
    }
	
	public void OnClickNo(){
		Game.instance.playerData.rateFlag = 1;
		Game.instance.saveLocalUserData();
		EventLogData evtLogData = new EventLogData ();
		evtLogData.SaveEventData (EventLogData.EventType.RateUs, "0");

        panelAnimator.SetTrigger("Trigger_hide_rate");
        // A zero-length cross-fade to Default snaps this panel's animator back, so the next
        // ShowPanel starts from that state.
        GetComponent<Animator>().CrossFade("Default", 0);
	}
	
	public void OnClickYes(){
		Game.instance.playerData.rateFlag = 1;
		Game.instance.saveLocalUserData();
		EventLogData evtLogData = new EventLogData ();
		evtLogData.SaveEventData (EventLogData.EventType.RateUs, "1");

        panelAnimator.SetTrigger("Trigger_hide_rate");
        GetComponent<Animator>().CrossFade("Default", 0);

        StartCoroutine(OpenRatePage());
    }

    public IEnumerator OpenRatePage()
    {
        yield return new WaitForSeconds(0.3f);
        if (Common.getIOSVersion () < 7) {
            Application.OpenURL(RATE_URL_OLD);
        }
        else {
            Application.OpenURL(RATE_URL);
        }
    }
}
