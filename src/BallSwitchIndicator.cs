/*
 * Runs the cooldown gauge and buttons for switching balls. Start resets to a paused, empty
 * cooldown. A switch or callback press reads the current ball's cooldown for its level and starts
 * counting. Update subtracts elapsed play time and fills the gauge; at zero it enables both
 * buttons, fires the ready animation and plays a sound. A tutorial condition can force it ready
 * early.
 */
using UnityEngine;
using UnityEngine.UI;

 
 public class	BallSwitchIndicator : MonoBehaviour {
	public	float	coolDownTime = 5.0f;
	
	private	static BallSwitchIndicator _instance;

	private	float	ballTime;
	private	Image	coolDownGauge;
	
	private	Button	ballSwitchButton;
	private	Button	ballSwitchButtonImage;
	private Animator animator;

	private	float	currentTime;
	private	float	lastCountingTime;
	private	bool		countingFlag;
	private	float	normalizedTime;

	public static BallSwitchIndicator	Instance{
		get
		{ 
			return	_instance;
		}
	}
	void Awake () {
		coolDownGauge = transform.FindChild("Gauge").GetComponent<Image>();
		ballSwitchButton = transform.FindChild("Button").GetComponent<Button>();
		ballSwitchButtonImage = transform.FindChild("ButtonImage").GetComponent<Button>();
		animator = GetComponent<Animator>();
	}
	/// <summary>
	/// The first indicator to start becomes Instance; later ones keep running but are not exposed.
	/// </summary>
	private void Start () {
		if (!_instance) {
			_instance = this;
		}
		SetCoolDown(coolDownTime);
		setInterActable(false);
		PauseCountDown();
		coolDownGauge.fillAmount = normalizedTime;
	}

	public void SetCoolDown (float pBallTime) {
		ballTime = pBallTime;
		currentTime = ballTime;
		normalizedTime = 0f;
		// Only the main button is disabled here; callers use setInterActable to disable the image
		// button too.
		ballSwitchButton.interactable = false;
	}

	public void StartCountDown () {
		countingFlag = true;
	}

	public void PauseCountDown () {
		countingFlag = false;
	}

	public void ResumeCountDown () {
		countingFlag = true;
	}

	private void Update () {
		// The timestamp refreshes every frame outside play, so time spent paused or in menus is
		// never subtracted once play resumes.
		if (MainGameCtrl.instance.state != MainGameCtrl.GAME_STATE.PLAYING) { 
			lastCountingTime = Time.time;
			return;
		}

		// Forces the button ready and points the tutorial just off the UISpaceholder1 object,
		// shifted 3 units left and 10 deeper before projecting to the screen.
		if (!Game.instance.playerData.tutorialDone[2] && StageManager.Instance.waveCnt == 7 && !TutorialManager.Instance.IsShowingTutorial && Game.instance.playerData.secondBallId != -1 && Game.instance.ActiveStageId != StageAccessor.TIANTI_STAGE_ID) {
			ForceToBeAvailable();
			Vector3 worldPos = GameObject.Find("UISpaceholder1").transform.position;
			worldPos.z += 10;
			worldPos.x -= 3;
			Vector2 pos = (Vector2)Camera.main.WorldToScreenPoint(worldPos);
			TutorialManager.Instance.ShowTutorial(pos, KindOfInformation.Information);
			StartCoroutine(TutorialManager.Instance.ShowTutorialWithoutTargetLater(1.0f, MessageID.SwitchReminder, false));
		}
		if (countingFlag && Game.instance.playerData.secondBallId != -1) {
			if (currentTime>0) {
				// Example: with ballTime 5, 2 s elapsed from full leaves currentTime 3, so the
				// gauge is 1 - 3/5 = 0.4.
				currentTime-= (Time.time-lastCountingTime);
				normalizedTime = 1f-currentTime/ballTime;
				// Clamped to exactly 0 and a full gauge, so a frame that overshoots still shows a
				// full bar.
				if (currentTime <= 0) {
					currentTime = 0;
					normalizedTime = 1;
					countingFlag = false;
					setInterActable(true);
					animator.SetTrigger("TRIGGER_BALL_SWITCH");			
					AudioManager.Instance.PlaySfx("ballready_demo3", 1f, 1f, 0f, false, 255);
				}
			}
		}
		lastCountingTime = Time.time;
		coolDownGauge.fillAmount = normalizedTime;
	}

	public void ForceToBeAvailable () {
		currentTime = 0;
		normalizedTime = 1;
		countingFlag = false;
		setInterActable(true);
		animator.SetTrigger("TRIGGER_BALL_SWITCH");	
		AudioManager.Instance.PlaySfx("ballready_demo3", 1f, 1f, 0f, false, 255);
		lastCountingTime = Time.time;
		coolDownGauge.fillAmount = normalizedTime;
	}

	public void	OnBallSwitchButtonPressed() {
		// Ignored while time is frozen or the player is dead. The new cooldown comes from the
		// ball's readyCoolDown array, indexed by its level.
		if (Time.timeScale==0 || PlayerCtrl.Instance.hp <= 0) return;
		BallCtrl	ball = PlayerCtrl.Instance.getCurrentBall();
		if (ball == null) return;
		Game.instance.stagePlayData.lastSwitchWave = StageManager.Instance.waveCnt;
		coolDownTime = ball.readyCoolDown[ball.level];
		SetCoolDown (coolDownTime);
		StartCountDown ();
		setInterActable (false);
		MainGameCtrl.instance.canSwipe = false;
		PlayerCtrl.Instance.switchBall ();
		StageManager.Instance.waveLogData.switchCnt++;
		EventLog.SaveWithParameters(EventLog.EventType.SwitchBall, "waveCnt", StageManager.Instance.waveCnt.ToString());
	}
	
	/// <summary>
	/// Same cooldown restart as a switch press, but without the time and health guard or the wave
	/// logging, then recalls the ball.
	/// </summary>
	public void	OnCallbackBall() {
		BallCtrl	ball = PlayerCtrl.Instance.getCurrentBall();
		if (ball == null) return;
		coolDownTime = ball.readyCoolDown[ball.level];
		SetCoolDown (coolDownTime);
		StartCountDown ();
		setInterActable (false);
		MainGameCtrl.instance.canSwipe = false;
		PlayerCtrl.Instance.CallBackBall ();		
	}

	public void setInterActable(bool interactable) {
		ballSwitchButton.interactable = interactable;
		ballSwitchButtonImage.interactable = interactable;
	}

  }
