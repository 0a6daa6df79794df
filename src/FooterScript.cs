/*
 * Runs the bottom tab bar of the home screen, switching between the home view, the endless stage
 * entry and the powerup view by turning panels, the home camera, background and music on or off.
 * Awake stores the static instance and finds scene objects by name, so it must run before Start or
 * any button handler. Start opens whichever view the play data's next tag asks for. currentTag
 * records the open tab so pressing the same home or powerup tab again skips its setup. The stage
 * path resumes a saved run, starts a new one and shows the wave map, or asks for stamina through
 * the shop or a rewarded ad.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FooterScript : MonoBehaviour
{
	/// <summary>
	/// currentTag starts as OTHER, so the first DisplayHome or DisplayPowerup call always runs its
	/// setup.
	/// </summary>
	public enum CurrentTag
	{
		HOME,
		STAGE,
		POWERUP,
		GACHA,
		OTHER
	}

	public Transform canvasBgTransform;

	/// <summary>
	/// Set in Awake to the most recently awakened instance and null before any Awake.
	/// </summary>
	public static FooterScript instance
	{
		get
		{
			return FooterScript._instance;
		}
	}

	public void Awake()
	{
		FooterScript._instance = this;
		// These lookups go by scene name and path; if a name changes, Find gives null and the
		// following member access throws.
		this.canvasBgTransform = GameObject.Find("GameUI/Canvas_bg").transform;
		this.currentTag = FooterScript.CurrentTag.OTHER;
		this.tr = base.transform;
		this.panelFade = this.tr.parent.FindChild("Panel_fade").gameObject;
		this.panelBall = this.tr.parent.FindChild("Panel_ball").gameObject;
		this.panelHome = this.tr.parent.FindChild("Panel_home").gameObject;
		this.endlessResumeMenu = this.tr.parent.FindChild("Resume").GetComponent<EndlessResumeMenu>();
		this.homeBg = this.canvasBgTransform.FindChild("home_bg").gameObject;
		this.panelTransport = this.tr.parent.FindChild("Panel_transport");
		this.animator = this.tr.parent.GetComponent<Animator>();
		this.homeCamera = GameObject.Find("HomeCamera");
	}

	public void Start()
	{
		// Only HOME and STAGE open a view here; any other tag leaves the screen as placed in the
		// scene, with currentTag still OTHER.
		switch (Game.instance.stagePlayData.nextTag)
		{
		case FooterScript.CurrentTag.HOME:
			this.DisplayHome();
			break;
		case FooterScript.CurrentTag.STAGE:
			this.DisplayStage();
			break;
		}
	}

	public void HomeButtonPressed()
	{
		AudioManager.Instance.PlaySfx("se_buttonPressed", 0.2f, 1f, 0f, false, 255);
		this.DisplayHome();
	}

	public void DisableButtons()
	{
	}

	public void EnableButtons()
	{
	}

	private void DisplayHome()
	{
		// The home camera is turned on before the tag check, so it is restored even when home is
		// already the current tab.
		this.UseHomeCamera();
		if (this.currentTag != FooterScript.CurrentTag.HOME)
		{
			this.currentTag = FooterScript.CurrentTag.HOME;
			HomeManager.Instance.RefreshText();
			this.panelFade.SetActive(true);
			this.panelBall.SetActive(true);
			this.homeBg.SetActive(true);
			this.panelHome.SetActive(true);
			// Showing the home cat's parent and hiding the powerup 3D root is the reverse of what
			// DisplayPowerup does.
			HomeCatCtrl.Instance.transform.parent.gameObject.SetActive(true);
			PowerupUIManager.instance.root3d.parent.gameObject.SetActive(false);
			HomeCatCtrl.Instance.Refresh();
			AudioManager.Instance.StopAndPlayNewBgm("main_theme", true, 0.3f, 0f);
			NotificationCtrl.Instance.DisplayNotification();
		}
	}

	public void StageButtonPressed()
	{
		// When home is not interactive the press is ignored before any event log or sound.
		if (!Game.instance.IsHomeInteractive())
		{
			return;
		}
		EventLog.Save(EventLog.EventType.ButtonClick, EventLog.ButtonClick.HomePlay.ToString());
		AudioManager.Instance.PlaySfx("se_buttonPressed", 0.2f, 1f, 0f, false, 255);
		this.DisplayStage();
	}

	private void DisplayStage()
	{
		// A save whose waveCnt is 0 has its temp data removed before the resume check below.
		if (Game.instance.stageSaveData != null && Game.instance.playerSaveData != null && Game.instance.stageSaveData.waveCnt == 0 && Game.instance.stageSaveData.waveCnt == 0)
		{
			Game.instance.RemoveTempData();
		}
		// With both saves present the run is resumed: data loads, the resume menu updates and the
		// parent animator shows it, and currentTag stays unchanged.
		if (Game.instance.stageSaveData != null && Game.instance.playerSaveData != null)
		{
			Game.instance.LoadOnePlayData();
			this.endlessResumeMenu.gameObject.SetActive(true);
			this.endlessResumeMenu.UpdateUI();
			this.animator.SetTrigger("Trigger_showResume");
		}
		else
		{
			// Both saves are nulled together so a lone half of a save is not carried into a new
			// run.
			Game.instance.stageSaveData = null;
			Game.instance.playerSaveData = null;
			if (Game.instance.getRealStamina() <= 0)
			{
				// The three callbacks are close (nothing), shop on page 1, and watch a rewarded
				// ad.
				DialogIndicator.instance.ShowNoEnoughStaminaDialog(delegate
				{
				}, delegate
				{
					CoinShop.instance.ShowShopMenu(1, -1);
				}, delegate
				{
					// The ad result handlers are attached before the ad is shown so its outcome
					// reaches this instance.
					PeldaraSDKHelper.OnVideoADAwardSuccess = new Action(OnShowAdAwardSuccess);
					PeldaraSDKHelper.OnVideoADAwardFailed = new Action(OnShowAdAwardFailed);

					EventLog.Save(EventLog.EventType.AdStamina,EventLog.AdStamina.PopupClick.ToString());
					PeldaraSDKHelper.ShowAd();

				});
			}
			else
			{
				// A new run sets the endless stage, checks the tutorial and creates play data
				// before the map opens.
				Game.instance.ActiveStageId = StageAccessor.ENDLESS_STAGE_ID;
				Game.instance.CheckIfNeedResetTutorial();
				Game.instance.InitOnePlayData();
				int num = Game.instance.playerData.stageCleared[Game.instance.playerData.catId];
				this.DisplayRoadMap();
			}
		}
	}

	public void DisplayRoadMap()
	{
		// Both arrays are indexed by the chosen cat; for example cleared 12 and unlocked 15 gives
		// 15.
		int highestWave = Mathf.Max(Game.instance.playerData.stageCleared[Game.instance.playerData.catId], Game.instance.playerData.stageUnlocked[Game.instance.playerData.catId]);
		EndlessWaveMap.Instance.SetIsTransport(true);
		EndlessWaveMap.Instance.RefreshUI(highestWave);
		EndlessWaveMap.Instance.Show();
	}

	public void PowerupButtonPressed()
	{
		AudioManager.Instance.PlaySfx("se_buttonPressed", 0.2f, 1f, 0f, false, 255);
		this.DisplayPowerup();
	}

	private void DisplayPowerup()
	{
		if (this.currentTag != FooterScript.CurrentTag.POWERUP)
		{
			// The home cat's parent is hidden here; the home tab shows it again.
			HomeCatCtrl.Instance.transform.parent.gameObject.SetActive(false);
			this.panelFade.SetActive(true);
			this.panelBall.SetActive(true);
			this.panelHome.SetActive(false);
			PowerupUIManager.instance.root3d.parent.gameObject.SetActive(true);
			this.homeBg.SetActive(false);
			// A zero-length cross-fade snaps the animator to its Init state.
			base.transform.parent.GetComponent<Animator>().CrossFade("Init", 0f);
			PowerupUIManager.instance.ResetPowerupUI();
			this.UseMainCamera();
			AudioManager.Instance.StopAndPlayNewBgm("BGM_UI_1", true, -1f, 0f);
			this.currentTag = FooterScript.CurrentTag.POWERUP;
		}
	}

	public void GachaButtonPressed()
	{
	}

	public void HelpButtonPressed()
	{
	}

	private void UseHomeCamera()
	{
		this.homeCamera.gameObject.SetActive(true);
	}

	private void UseMainCamera()
	{
		this.homeCamera.gameObject.SetActive(false);
	}

	public void ShowShop()
	{
		EventLog.Save(EventLog.EventType.ButtonClick,EventLog.ButtonClick.Shop.ToString());
		CoinShop.instance.ShowShopMenu(2, -1);
	}

	private void OnShowAdAwardSuccess()
	{
		EventLog.Save(EventLog.EventType.AdStamina,EventLog.AdStamina.Success.ToString());
		// One stamina is granted, the header animates by the same amount and refreshes, and the ad
		// timestamp is stored before the local save.
		int num = 1;
		Game.instance.GiveFreeRealStamina(num);
		HeaderUIManager.instance.headerStaminaIndicator.AddTargetNumber(num);
		HeaderUIManager.instance.RefreshStamina();
		Game.instance.playerData.freeStaminaAdsGotTimestamp = Common.GetCurrentTime();
		Game.instance.saveLocalUserData();
	}

	private void OnShowAdAwardFailed()
	{
		DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["ad_award_failed_error"]);
	}

	private GameObject panelFade;

	private GameObject panelBall;

	private GameObject homeBg;

	private GameObject panelHome;

	private GameObject homeCamera;

	private EndlessResumeMenu endlessResumeMenu;

	private Transform panelTransport;

	private Transform tr;

	private Animator animator;

	private static FooterScript _instance;

	private FooterScript.CurrentTag currentTag;
}
