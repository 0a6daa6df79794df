/*
 * Drives the effects attached to the ball: a blink that switches the ball mesh on and off, aura
 * and trail sizes per rally level, a speed-up burst, skill charge and release effects, and the
 * trail and aura colour swaps for speed and attack items. Awake caches children found by name, and
 * each of them must exist or Awake throws. Update animates the speed-up burst and runs the blink
 * timer. The four item methods share itemState, so pickups and run-outs of the two items can
 * overlap in any order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BallFXControl : MonoBehaviour {
    public delegate void OnFinished();
    /// <summary>
    /// Raised by Update once the blink has run for lastingTime.
    /// </summary>
    public event OnFinished OnActionFinished;

	public float intervalTime = 0.15f;
	public float lastingTime = 1f;

    /// <summary>
    /// 0 means no item, 1 speed, 2 attack and 3 both; only the four item methods change it.
    /// </summary>
    private int itemState = 0;
    private float _totalTime;
	private float _totalIntervalTime;

	public bool isPaused =false;
	private bool isFinished=false;

    /// <summary>
    /// UpdateFX indexes these tables by rally level, and each of the four has six entries, so valid
    /// levels are 0 to 5.
    /// </summary>
    private float[] AURA_SIZE = new float[] { 12.0f, 14.0f, 16.0f, 18.0f, 20.0f, 22.0f };
    private float[] TRAIL_LENGTH = new float[] { 0.25f, 0.35f, 0.45f, 0.55f, 0.65f, 0.75f };
    private float[] TRAIL_WIDTH_START = new float[] { 7f, 9f, 11f, 13f, 15f, 17f };
    private float[] TRAIL_WIDTH_END = new float[] { 6f, 6.5f, 7f, 7.5f, 8f, 8.5f };
    private TrailRenderer tail;
    private TrailRenderer speedTail;
    private TrailRenderer atkTail;


    private ParticleSystem aura;
    private Transform skillChargeVFX;
    private Transform skillReleaseVFX;

    private VFXBallStrike strike;
    private Color initialAuraColor;


	private Color spdAuraColor = new Color(15f/ 255f, 86f/ 255f , 1);
	private Color atkAuraColor = new Color(1, 52f/ 255f, 28f/255f);
    private Color MixAuraColor = new Color(215f / 255f, 32f / 255f, 1);

    void Awake()
    {
		render = this.transform.FindChild ("ball").GetComponent<MeshRenderer>();
		tail = this.transform.FindChild ("tail").GetComponent<TrailRenderer>();
		speedTail = this.transform.FindChild("speedTail").GetComponent<TrailRenderer>();
		atkTail = this.transform.FindChild("attackTail").GetComponent<TrailRenderer>();
		aura = this.transform.FindChild("BallAura").GetComponent<ParticleSystem>();

		skillChargeVFX = this.transform.FindChild("VFX_SkillCharge");
		skillReleaseVFX = this.transform.FindChild("VFX_SkillRelease");

		strike = this.transform.FindChild("VFX_StrikeBall").GetComponent<VFXBallStrike>();
        // The burst and its SpeedUpAura child are switched on and off together by ShowSpeedUpVFX
        // and the finish coroutine.
        SpeedUpVFX = this.transform.FindChild("VFX_SpeedUp").particleSystem;
        SpeedUpVFXSub = this.transform.FindChild("VFX_SpeedUp").FindChild("SpeedUpAura").particleSystem;

        // Kept so the aura can return to its starting colour when the last item runs out.
        initialAuraColor = aura.startColor;
    }

	void Update(){
        // The factor is the number of seconds since ShowSpeedUpVFX, so half a second in gives size
        // 22.5, and Lerp holds the size at 10 from one second on.
        if (flag_SpeedUp)
        {
            SpeedUpVFX.startSize = Mathf.Lerp(initialSpdFXSize, finalSpdFXSize, (Time.time - spdUpTiming));
        }
        // The speed-up burst above keeps animating while the blink is paused or finished.
        if (this.isFinished || this.isPaused) {
			return;
		}

		this._totalTime += Time.deltaTime;
		this._totalIntervalTime += Time.deltaTime;

		// With the defaults of 0.15 and 1 second, the renderer flips about six times before the
		// event fires; the exact count depends on frame timing, because both timers advance by
		// deltaTime.
		if (_totalTime >= this.lastingTime) {
			this.isFinished = true;
            this.OnActionFinished();

		} else if (_totalIntervalTime >= this.intervalTime) {
			render.enabled = !render.enabled;
			// Resetting to zero rather than subtracting the interval drops any overshoot, so each
			// flip waits at least a full interval.
			this._totalIntervalTime = 0;
		}
	}
	
	private Renderer render;

    public void EnableBallVFXs()
    {
        // During play or the ready state everything appears at once; in any other state a
        // coroutine reveals the effects in stages.
        if (MainGameCtrl.instance.state == MainGameCtrl.GAME_STATE.PLAYING ||
            MainGameCtrl.instance.state == MainGameCtrl.GAME_STATE.READY)
        {
            aura.Play();
            this.transform.FindChild("shadow").gameObject.SetActive(true);
            this.tail.enabled = true;
        }
        else
        {
            StartCoroutine(EnableBallVFXCoroutine());
        }
    }

    /// <summary>
    /// Shows the aura at once, the shadow after 3 seconds and the tail one second later, then snaps
    /// the Animator to Init on layer 0 and disables it.
    /// </summary>
    private IEnumerator EnableBallVFXCoroutine()
    {
        aura.Play();
        yield return new WaitForSeconds(3.0f);

        this.transform.FindChild("shadow").gameObject.SetActive(true);

        yield return new WaitForSeconds(1.0f);

        this.tail.enabled = true;

        this.GetComponent<Animator>().Play("Init", 0);
        this.GetComponent<Animator>().enabled = false;
    }

    public void UpdateFX(int rallyLevel) {
        // For level 2 the aura size is 16, and the trail lasts 0.45 seconds while narrowing from
        // 11 to 7.
        this.aura.startSize = this.AURA_SIZE[rallyLevel];
        this.tail.time = this.TRAIL_LENGTH [rallyLevel];
        this.tail.endWidth = this.TRAIL_WIDTH_END[rallyLevel];
        this.tail.startWidth = this.TRAIL_WIDTH_START[rallyLevel];
    }

	/// <summary>
	/// Restarts the blink timers; because both flags start false, blinking also runs from the first
	/// frame without this call.
	/// </summary>
	public void BeginBlink() {
		isPaused = false;
		isFinished = false;
		_totalTime = 0;
		_totalIntervalTime = 0;

	}

    public void SkillReady()
    {
        skillChargeVFX.gameObject.SetActive(true);
    }

    public void PowerDown()
    {
        
    }

    public void SkillRelease(float stillTime = 0.5f)
    {

        // Each particle system under the release effect is played after the unTimeScaledParticle
        // on the release root is prepared with stillTime.
        ParticleSystem[] releaseVFXps = this.skillReleaseVFX.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in releaseVFXps)
        {
            skillReleaseVFX.GetComponent<unTimeScaledParticle>().PrepareForPlay(stillTime);
            ps.Play();
        }
    }
    
    public VFXBallStrike GetBallStrike()
    {
        return strike;
    }

    public void ShowSpeedUpVFX() {
        SpeedUpVFX.enableEmission = true;
        SpeedUpVFXSub.enableEmission = true;
        flag_SpeedUp = true;
        spdUpTiming = Time.time;
        // The coroutine ends the burst one second later, which is when the shrink in Update
        // reaches its final size.
        StartCoroutine(BallSpeedUpFinishCoroutine(1.0f));
    }

    public void GetSpeedItem()
	{
		this.tail.enabled = false;
		this.speedTail.enabled = true;

        // A second speed pickup leaves state and aura unchanged; a speed pickup while attack is
        // active switches to the mixed colour and keeps the size.
        if (itemState == 0)
        {
            this.aura.startColor = spdAuraColor;
            this.aura.startSize = 22f;
            itemState = 1;
        }
        else if (itemState == 2)
        {
            this.aura.startColor = MixAuraColor;
            itemState = 3;
        }
    }
	
	public void GetAtkItem()
	{
		this.tail.enabled = false;
		this.atkTail.enabled = true;

        // Mirrors GetSpeedItem: no item goes to attack (state 2, size 22), and speed goes to both
        // (state 3, mixed colour).
        if (itemState == 0)
        {
            this.aura.startColor = atkAuraColor;
            this.aura.startSize = 22f;
            itemState = 2;
        }
        else if (itemState == 1)
        {
            this.aura.startColor = MixAuraColor;
            itemState = 3;
        }
    }

	public void SpeedItemRunOut()
	{
        // With both items (3), speed running out leaves attack (2) in the attack colour; with only
        // speed (1), the aura returns to size 16, its initial colour and the plain tail. The speed
        // tail turns off in every case.
        if (itemState == 3)
        {
            itemState = 2;
            this.aura.startColor = atkAuraColor;
        }
        else if (itemState == 1)
        {
            itemState = 0;
            this.aura.startSize = 16f;
            this.aura.startColor = initialAuraColor;
            this.tail.enabled = true;
        }

        this.speedTail.enabled = false;
	}

	/// <summary>
	/// Same as SpeedItemRunOut with the roles swapped: both drops to speed only, and attack only
	/// drops to no item.
	/// </summary>
	public void AtkItemRunOut()
	{
        if (itemState == 3)
        {
            itemState = 1;
            this.aura.startColor = spdAuraColor;
        }
        else if (itemState == 2)
        {
            itemState = 0;
            this.aura.startSize = 16f;
            this.aura.startColor = initialAuraColor;
            this.tail.enabled = true;
        }

        this.atkTail.enabled = false;
	}
    // Speed up item related property
    private float initialSpdFXSize = 35f;
    private float finalSpdFXSize = 10f;

    bool flag_SpeedUp;
    ParticleSystem SpeedUpVFX;
    ParticleSystem SpeedUpVFXSub;
    float spdUpTiming;

    /// <summary>
    /// Stops emission on both speed-up systems and ends the size animation in Update.
    /// </summary>
    private IEnumerator BallSpeedUpFinishCoroutine(float t)
    {
        yield return new WaitForSeconds(t);

        flag_SpeedUp = false;
        SpeedUpVFX.enableEmission = false;
        SpeedUpVFXSub.enableEmission = false;
    }

}
