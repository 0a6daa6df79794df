/*
 * Shows the endless-mode wave map, with milestone icons, a pointer, a side bar that follows the
 * scroll position, and a transport action to the game scene. Awake caches child transforms. Start
 * adds click listeners to the icons and hides the panel. RefreshUI colours each icon as reached or
 * locked and positions the scroll view. When it animates, an iTween value tween that ignores
 * timeScale drives SPTweenUpdate; then SPTweenComplete, PointerTween and TargetNumberTween run in
 * turn: the pointer moves, the new icon blinks, the step is stored in PlayerPrefs and OK is
 * enabled again. OnOK and Transport spend stamina, record the jump level and change scene after
 * one second; game time is slowed and then frozen while the map animates.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class EndlessWaveMap : MonoBehaviour
{ 
    /// <summary>
    /// Local y range of the left bar marker; Update maps the scroll position onto it.
    /// </summary>
    private static float BAR_VERTICLE_MIN = -305;
    private static float BAR_VERTICLE_MAX = 305;

    /// <summary>
    /// Scroll positions of the Verticle content: verticleMin is where the map starts for early
    /// waves and the target for step 50, and verticleMax is the target for step 0.
    /// </summary>
    public float verticleMin = -741;
    public float verticleMax = 740;
    public float verticleNumberMin = -740;

    private Transform verticle;
    private static EndlessWaveMap _instance;
    private bool tweening = false;
    private float target;
    public Color lockColor = new Color(24f / 255, 112f / 255, 131f / 255);

    /// <summary>
    /// Milestone waves; each value needs a child named StageIcon plus the value under Verticle, and
    /// GetStep rounds waves down to these.
    /// </summary>
    private int[] step = {0, 3, 6, 10, 13, 16, 20, 23, 26, 30, 33, 36, 40, 43, 46, 50};
    private Button okButton;
    private Transform tr;
    private Transform pointer;
    private Transform bar;
    private Animator animator;

    /// <summary>
    /// The wave in focus (1-based); its icon is the step found for wavecnt - 1.
    /// </summary>
    private int wavecnt = 0;
    /// <summary>
    /// Upper bound for map clicks, set by RefreshUI.
    /// </summary>
    private int maxWaveCnt;

    private Vector3 stageMaxIconPos;
    private Vector3 blackHolePos;

    /// <summary>
    /// Set once Transport starts, so further OK presses are ignored.
    /// </summary>
    public bool IsTransporting { get; internal set;}

    /// <summary>
    /// Transport mode: allows icon clicks, shows the Close button and lets OK run Transport.
    /// </summary>
    bool isTranport = false;
    #region MonoBehavior

    public static EndlessWaveMap Instance {
        get { return _instance; }
    }

    void Awake()
    {
        // The last EndlessWaveMap to wake becomes Instance.
        _instance = this;

        tr = transform;
        verticle = tr.FindChild("Base/ScrollPanel/Verticle");
        okButton = tr.FindChild("ButtonBase/OK").GetComponent<Button>();
        pointer = verticle.FindChild("Pointer");
        bar = tr.FindChild("Base/LeftBar/bar");

        stageMaxIconPos = verticle.FindChild("StageIcon50").localPosition;
        blackHolePos = verticle.FindChild("BlackHole").localPosition;

        animator = GetComponent<Animator>();

        // Close stays hidden until SetIsTransport(true) shows it.
        if (tr.Find("Base/Close") != null) tr.Find("Base/Close").gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start () {
        InitPanel();
        foreach(var s in step)
        {
            var icon = verticle.Find("StageIcon" + s);
            icon.gameObject.AddComponent<Button>();
            // The per-iteration copy gives each listener its own step value.
            var waveStep = s;
            icon.GetComponent<Button>().onClick.AddListener(() => OnClickWave(waveStep));
        }

        // Only children are hidden; this object stays active, so Update keeps running.
        DeactivePanel();
    }
		
    public void InitPanel()
    {
        LocalizationManager.SetUITextContent(tr.FindChild("ButtonBase/OK/Text").GetComponent<Text>(), "common_ok");
    }

    public void DeactivePanel()
    {
        // The loop variable hides the cached tr field inside this loop.
        foreach (Transform tr in transform)
        {
            tr.gameObject.SetActive(false);
        }
    }

    public void ActivePanel()
    {
        IsTransporting = false;

		foreach (Transform tr in transform) { tr.gameObject.SetActive(true); }
    }

    void OnClickWave(int wave)
    {
        // Clicks do nothing outside transport mode.
        if (!isTranport)
            return;
        
        // Example: with maxWaveCnt 11, icon 10 focuses wave 11, while icon 13 is ignored.
        if (wave >= maxWaveCnt)
            return;
        
        FocusWave(wave + 1);
    }

    public void SetIsTransport(bool value = true)
    {
        isTranport = value;
        if (isTranport)
        {
            // Unlike Awake, this has no null check, so Base/Close must exist.
            transform.Find("Base/Close").gameObject.SetActive(true);
        }
    }
    
    void Update()
    {
        // Update Left V-Bar 
        float t = BAR_VERTICLE_MAX - (BAR_VERTICLE_MAX - BAR_VERTICLE_MIN) * (verticle.localPosition.y - verticleNumberMin) / (verticleMax - verticleNumberMin);
        // Linear map from the scroll y to the bar: y = -740 gives 305 and y = 740 gives -305. The
        // clamp holds the marker inside the bar when the content overscrolls.
        bar.localPosition = new Vector3(-17f, Mathf.Clamp(t, BAR_VERTICLE_MIN, BAR_VERTICLE_MAX), 0f);
    }

    #endregion

    /// <summary>
    /// Get StepWavecnt: the highest step at or below waveCnt, and step 0 below it.
    /// </summary>
    public int GetStep(int waveCnt)
    {
        // Scans from the largest step down. GetStep(12) returns 10, GetStep(13) returns 13, and
        // GetStep(-1) finds nothing and returns 0.
        for (int i = step.Length-1; i >= 0; i--)
        {
            if (waveCnt >= step[i])
            {
                return step[i];
            }
        }
        return 0;
    }

    /// <summary>
    /// Focus the wave.
    /// </summary>
    public void FocusWave(int waveCnt)
    {
        wavecnt = waveCnt;
        // Icon N stands for wave N + 1: wave 11 uses GetStep(10) = 10, while wave 10 uses
        // GetStep(9) = 6.
        var stepWaveCnt = GetStep(wavecnt - 1);
        // The pointer sits 70 units above its icon, the same offset RefreshUI and PointerTween
        // use.
        Vector3 posDiff = new Vector3(0,70,0);
        pointer.localPosition = verticle.FindChild("StageIcon" + stepWaveCnt).localPosition + posDiff;
    }
    #region PlayerPrefs

    string GetMaxDisplayedKey()
    {
        // One key per player, so each account keeps its own last shown step.
        return "MapMaxPlayed_" + Game.instance.playerData.GuidOrOpenID;
    }

    void SetMaxDisplayedWave(int wave)
	{
		PlayerPrefs.SetInt(GetMaxDisplayedKey(), wave);
	}

    int GetMaxDisplayedWave()
    {
        // Before any value is stored, 1 is returned, which is below every step except 0.
        return PlayerPrefs.GetInt(GetMaxDisplayedKey(), 1);
    }
    #endregion

    public void RefreshUI(int waveCnt)
    {
        // Limits waveCnt to 1..51.
        if (waveCnt <= 0) waveCnt = 1;
		if (waveCnt >= 51) waveCnt = 51;

        // The wave map tutorial is shown until the player completes it.
        if (!Game.instance.playerData.tutorialDone[(int)TutorialID.WaveMap])
        {
            TutorialManager.Instance.AdjustCanvasInHomeUI();
            TutorialManager.Instance.ShowTutorialWithoutTarget((int)TutorialID.WaveMap);
        }
		
        maxWaveCnt = waveCnt;
        wavecnt = waveCnt;
		// Starting point for the scroll: the bottom for waves up to 4, the top for others; a tween
		// may then move toward target.
		if (wavecnt <= 4)
		{
			verticle.localPosition = new Vector3(0, verticleMin, 0);
		}
		else if (wavecnt < 52)
		{
			verticle.localPosition = new Vector3(0, verticleMax, 0);
		}
		else
		{
			this.SPTweenComplete();
			return;
		}

		// Example: waveCnt 14 gives stepCnt = GetStep(13) = 13 and preStepCnt = GetStep(12) = 10.
		int stepCnt = GetStep(wavecnt - 1);
		int preStepCnt = GetStep(stepCnt - 1);

        // The highest wave reached by the current cat, from unlocked, cleared or waveCnt, each
        // minus one; icons at or below it are drawn yellow.
        int maxWave = Mathf.Max(Game.instance.playerData.stageUnlocked[Game.instance.playerData.catId] - 1, Mathf.Max(Game.instance.playerData.stageCleared[Game.instance.playerData.catId] - 1, waveCnt - 1));

        bool isPre = false;
        // Outside transport mode, or when the stored step is below stepCnt, the view starts at the
        // previous step. If maxWave equals the new step, that icon stays lock-coloured, so
        // TargetNumberTween can blink it in later.
        if ((!isTranport || GetMaxDisplayedWave() < stepCnt))
        {
            if (maxWave == stepCnt)
            {
                maxWave = stepCnt - 1;
            }
            stepCnt = preStepCnt;
            isPre = true;
        }

        Vector3 posDiff = new Vector3(0,70,0);
        pointer.localPosition = verticle.FindChild("StageIcon" + stepCnt).localPosition + posDiff;
        for(int i = step.Length-1; i >= 0; i--)
        {
            if ( maxWave >= step[i])
            {
                verticle.FindChild("StageIcon" + step[i]).FindChild("Text").GetComponent<Text>().color = Color.yellow;
            }
            else
            {
                verticle.FindChild("StageIcon" + step[i]).FindChild("Text").GetComponent<Text>().color = lockColor;
            }
        }
			

		// Linear from verticleMax at step 0 to verticleMin at step 50; stepCnt 20 gives 0.4 *
		// (-1481) + 740 = 147.6.
		target = (stepCnt / 50f) * (verticleMin - verticleMax) + verticleMax;
		// The game slows almost to a stop; the tweens and blinking use unscaled time, so they
		// still run.
		Time.timeScale = 0.01f;
        if (!isPre)
        {
            // With no replay, the view jumps straight to the step.
            verticle.localPosition = new Vector3(0, target, 0);
        }
        else if (waveCnt > 4)
        {
            // OK and scrolling stay disabled until the animation ends; SPTweenComplete re-enables
            // scrolling and TargetNumberTween re-enables OK.
            okButton.interactable = false;
            transform.FindChild("Base/ScrollPanel").GetComponent<ScrollRect>().enabled = false;

            // A tween time of -1 tells the coroutine to derive the duration from the distance.
            StartCoroutine(VerticleChangeCoroutine(0.005f, -1));
        }
        else
        {
            okButton.interactable = false;
            transform.FindChild("Base/ScrollPanel").GetComponent<ScrollRect>().enabled = false;

            // Early waves tween from the bottom for a fixed 1 second.
            StartCoroutine(VerticleChangeCoroutine(0.005f, 1));
        }
    }

    public void Show()
    {
        ActivePanel();
        this.animator.SetTrigger("Trigger_show");
    }
    
    public void Hide()
    {
        this.animator.SetTrigger("Trigger_hide");
        // Without a StageManager, normal time is restored directly.
        if (StageManager.Instance != null)
        {
            StageManager.Instance.ResetBall();
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    public void OnOK()
    {
        // Blocks repeated presses once a transport is under way.
        if (IsTransporting)
            return;
        
        EventLog.Save(EventLog.EventType.ButtonClick, EventLog.ButtonClick.WaveMapOk.ToString());
		TutorialLog.Save (TutorialLog.TutorialStepType.WaveStart, wavecnt.ToString ());
        ProcessingPanel.instance.ShowTransparentProcessing ();

        // Normal time must return before Transport, whose scene change waits on scaled seconds.
        Time.timeScale = 1f;
        if (isTranport)
        {
            Transport();
        }
		else 
		{
			// Outside transport mode the processing overlay shown above is hidden again at once.
			ProcessingPanel.instance.HideTransparentProcessing ();
		}
    }

    public void Transport()
    {
        if (isTranport)
        {
            Time.timeScale = 1f;
			// The jump wave is the focused step plus one: wavecnt 14 gives step 13 and jump level
			// 14, and wavecnt 12 gives step 10 and jump level 11.
			int waveCnt = GetStep (wavecnt - 1);
			Game.instance.jumpLevel[Game.instance.playerData.catId] = waveCnt + 1;
            Game.instance.saveLocalUserData();

            Game.instance.spendRealStamina(1);
            HeaderUIManager.instance.RefreshAll();

			new EventLogData ().SaveEventData (EventLogData.EventType.TransportNew, waveCnt.ToString());
            this.IsTransporting = true;
            StartCoroutine(ChangeToGameSceneCorutine()); // add one second delay to match the vfx
        }
    }

    IEnumerator ChangeToGameSceneCorutine()
    {
        // Scaled time, which OnOK has already set back to 1.
        yield return new WaitForSeconds(1);
		Game.instance.UpdatePlayCount();
        AchievementManager.Instance.AddAchiveCnt("teleport_cnt", 1);
        SceneManager.Instance.ChangeScene("GameScene");
    }

    public void DisablePanel()
    {
        transform.FindChild("Base").gameObject.SetActive(false);
    }

    protected IEnumerator VerticleChangeCoroutine(float time, float tweenTime)
    {
        // At the 0.01 timeScale set by RefreshUI, 0.005 scaled seconds is about 0.5 real seconds;
        // time then freezes completely.
        yield return new WaitForSeconds(time);
        Time.timeScale = 0;
				
        // A running tween is stopped and one frame passes before the new one starts.
        if (tweening)
        {
            iTween.Stop(gameObject);
            tweening = false;
            yield return null;
        }
		
        if (tweenTime < 0)
        {
            // The duration is the fraction of the map to cover, in seconds: a target of 147.6
            // gives (147.6 - 740) / -1481 = 0.4.
            tweenTime = (target - verticleMax) / (verticleMin - verticleMax) * 1f;
        }
		
        // Example: waveCnt 5 has a previous step of 0, so its target is verticleMax, the same as
        // the starting point, and the duration would be 0.
        if (tweenTime == 0)
        {
            tweenTime = 0.01f;
        }
				
        Hashtable tweenHash = new Hashtable();
        tweenHash.Add("name", "verticleChangeTween");
        // Lets the tween run while timeScale is 0.
        tweenHash.Add("ignoretimescale", true);
        tweenHash.Add("from", verticle.localPosition.y);
        tweenHash.Add("to", target);
        tweenHash.Add("easeType", iTween.EaseType.easeInOutQuad);
        tweenHash.Add("time", tweenTime);
        tweenHash.Add("onupdatetarget", gameObject);
        tweenHash.Add("oncompletetarget", gameObject);
        tweenHash.Add("onupdate", "SPTweenUpdate");
        tweenHash.Add("oncomplete", "SPTweenComplete");
        tweening = true;
        iTween.ValueTo(this.gameObject, tweenHash);
    }

    protected void SPTweenUpdate(float ver)
    {
        verticle.localPosition = new Vector3(0, ver, 0);
    }

    protected void SPTweenComplete()
    {
        // Called by the scroll tween on completion; it re-enables the ScrollRect that RefreshUI
        // disabled, then moves the pointer.
        tweening = false;
        transform.FindChild("Base/ScrollPanel").GetComponent<ScrollRect>().enabled = true;
        if (wavecnt > 52)
        {
            Vector3 iconPosAdjustment = new Vector3(-12, -100, 0);
            verticle.GetComponent<RectTransform>().sizeDelta = new Vector2(640, 2200);
            pointer.localPosition = blackHolePos + iconPosAdjustment;
            
            foreach (Transform stepIcon in verticle)
            {
                Vector3 boardOffset = new Vector3(0, -200, 0);
                //　背景部分を移動
                Vector3 newPos = stepIcon.GetComponent<RectTransform>().localPosition + boardOffset;
                stepIcon.GetComponent<RectTransform>().localPosition = newPos;
            }
        
            pointer.localPosition = stageMaxIconPos + (blackHolePos - stageMaxIconPos) + iconPosAdjustment;
            verticle.localPosition = new Vector3(0, -700, 0);
        }
        PointerTween();
    }

    /// <summary>
    /// Moves the pointer to the current step icon
    /// </summary>
    protected void PointerTween()
    {
        // Moves the pointer from the previous step to the current one over 0.7 real seconds; on
        // arrival the blink starts.
        var stepCnt = GetStep(wavecnt - 1);

        Vector3 posOffset = new Vector3(0, 70, 0);
        float time = 0.7f;
        iTween.MoveTo(pointer.gameObject,
                      iTween.Hash("position",
                                  verticle.FindChild("StageIcon" + stepCnt).localPosition + posOffset,
                                  "easeType",
                                  iTween.EaseType.linear,
                                  "time",
                                  time,
                                  "oncompletetarget",
                                  gameObject,
                                  "oncomplete",
                                  "PointerTweenComplete",
                                  "ignoretimescale",
                                  true,
                                  "islocal",
                                  true)
            );
    }

    protected void PointerTweenComplete()
    {
        StartCoroutine(TargetNumberTween());
    }

    IEnumerator TargetNumberTween()
    {
        var targetStep = GetStep(wavecnt - 1);

        // Six 0.2-second real-time phases alternate lockColor and yellow, 1.2 seconds in all,
        // ending on yellow because i = 5 is odd.
        for (int i = 0; i < 6; i++)
        {
            verticle.FindChild("StageIcon" + targetStep).Find("Text").GetComponent<Text>().color = (i % 2 == 0) ? lockColor : Color.yellow;
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.2f));
        }

        // Stores the step plus one, so a later RefreshUI for the same wave finds a stored value at
        // or above stepCnt and does not replay the animation.
        SetMaxDisplayedWave(targetStep + 1);
        // Re-enables the OK button that RefreshUI disabled for the animation.
        okButton.interactable = true;
    }

}
