/*
 * Drives a fever gauge that fills as FeverChange adds points and drains once no change has come
 * for safeTime seconds. When the count reaches feverCount, it raises EventManager.FeverStart,
 * fires the animator's fever trigger and stops counting. Counting resumes only after ResetFever,
 * which the onFeverEnd event reaches through OnFeverEnd. Update writes the fill ratio every frame
 * and fades the gauge colour toward tintColor while draining and back while idle. Awake must run
 * first because it finds the gauge Image that Start, Update and ResetFever use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FeverIndicator : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake is stored; later ones still run but are not reachable
    /// through Instance.
    /// </summary>
    private static FeverIndicator _instance = null;
    public static FeverIndicator Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        feverGauge = this.transform.FindChild("Gauge").GetComponent<Image>();
        // Reset here, before any Start: a resumed run's fever is restored from StageManager.Start.
        ResetFever();
    }

    // Use this for initialization
    void Start()
    {
        EventManager.onFeverEnd += OnFeverEnd;
        originalColor = feverGauge.color;
		// With tintTime at 1000 this reduces to the frame time of the first frame, sampled once;
		// at 0.016 s per frame the tint moves 0.016 per frame and takes about 62 frames to go from
		// 0 to 1.
		deltaDegree = 1.0f / tintTime * 1000f * Time.deltaTime;
		tintDegree = 0f;
    }

    /// <summary>
    /// False from the moment fever starts until ResetFever; while false, Update and FeverChange
    /// both return at once.
    /// </summary>
    private bool CountingFeverFlag = true;
    /// <summary>
    /// The safe time.
    /// </summary>
    public float safeTime = 2f;

    /// <summary>
    /// The safe time left.
    /// Decrease this when no click, increase when click
    /// </summary>
    private float safeTimeLeft = 2f;

    /// <summary>
    /// The full-gauge threshold; currentCount stays between 0 and this value, and their ratio is
    /// the fill amount.
    /// </summary>
    public float feverCount = 100f;
    private float currentCount = 0f;
    private int feverTotalCount = 0;
    public float feverReduceSpeed = 10f;

    void Update()
    {
        if (!CountingFeverFlag)
        {
            return;
        }

        // update fever count
        if (safeTimeLeft > 0f)
        {
            safeTimeLeft -= Time.deltaTime;
			tintFlag = false;
        }
        else
        {
            // The count drops only when it is larger than one frame's step, so a small remainder
            // stays: with speed 10 and a 0.02 s frame the step is 0.2, and a count of 0.15 is left
            // as is.
            if (currentCount > feverReduceSpeed * Time.deltaTime)
            {
                currentCount -= feverReduceSpeed * Time.deltaTime;
				tintFlag = true;
            }

            if (currentCount < 0f)
            {
                currentCount = 0f;
            }
        }

        // Sets the fill straight to the current ratio every counting frame, bypassing any tween
        // started by FeverChange.
        targetFever = currentCount / feverCount;
        FeverTweenUpdate(targetFever);
		    
		    if (tintFlag)
		{
			tintDegree += deltaDegree;
			if (tintDegree > 1)
			{
				tintDegree = 1;
			}
			feverGauge.color = Color.Lerp(originalColor, tintColor, tintDegree);
		}
		else
		{
			tintDegree -= deltaDegree;
			if (tintDegree < 0)
			{
				tintDegree = 0f;
			}
		}
		feverGauge.color = Color.Lerp(originalColor, tintColor, tintDegree);
    }

    private void OnDestroy()
    {
        EventManager.onFeverEnd -= OnFeverEnd;
    }

    public void OnFeverEnd()
    {
        ResetFever();
    }

    public void ResetFever()
    {
        displayedFever = 0f;
        feverGauge.fillAmount = 0f;
        currentCount = 0f;
        CountingFeverFlag = true;
        feverTotalCount = 0;
    }

    public void FeverChange(float changedFever = 1f)
    {
        // A player with catId 3 never gains fever.
        if (Game.instance.playerData.catId == 3)
        {
            return;
        }

        if (!CountingFeverFlag)
        {
            return;
        }

        // Until tutorial 21 is done, from wave 4 on each change is forced to 3 whatever the caller
        // passed.
        if (!Game.instance.playerData.tutorialDone[21])
        {
            if (StageManager.Instance.waveCnt >= 4)
            {
                changedFever = 3;
            }
        }
        currentCount += changedFever;

        // Every change restarts the grace period, so draining begins only safeTime seconds after
        // the last change.
        safeTimeLeft = safeTime;

        // Clamps at the threshold and starts fever once; the flag cleared below blocks further
        // gains until a reset.
        if (currentCount >= feverCount)
        {
            currentCount = feverCount;
            EventManager.FeverStart();
            GetComponent<Animator>().SetTrigger("Trigger_Fever");

            CountingFeverFlag = false;
            feverTotalCount++;
            if (!Game.instance.playerData.tutorialDone[21])
            {
                if (StageManager.Instance.waveCnt >= 4)
                {
                    TutorialManager.Instance.ShowTutorialWithoutTarget(21, false);
                }
            }
        }

        targetFever = currentCount / feverCount;
        StartCoroutine(FeverChangeCoroutine());
    }

    public void resetSafeTime()
    {
        safeTimeLeft = safeTime;
    }

    private bool tweening = false;
	private float tintDegree = 0f;
	private float deltaDegree = 0f;
	private bool tintFlag = false;
	private Color currentColor;
	
    private float targetFever;
    private float displayedFever;

    /// <summary>
    /// The fever gauge UI.
    /// </summary>
    private Image feverGauge;

    /// <summary>
    /// Stops any running iTween on this object and waits a frame before starting a new ValueTo from
    /// the shown value to the target. The update and complete handlers are passed by name, so
    /// renaming FeverTweenUpdate or FeverTweenComplete breaks the tween.
    /// </summary>
    protected virtual IEnumerator FeverChangeCoroutine()
    {
        // kill current tween
        if (tweening)
        {
            iTween.Stop(gameObject);
            tweening = false;
            yield return null;
        }

        // now do the new tween
        Hashtable tweenHash = new Hashtable();
        tweenHash.Add("name", "feverChangeTween");
        tweenHash.Add("from", displayedFever);
        tweenHash.Add("to", targetFever);
        tweenHash.Add("easeType", iTween.EaseType.easeOutCirc);
        tweenHash.Add("time", 0.01f);
        tweenHash.Add("onupdatetarget", gameObject);
        tweenHash.Add("oncompletetarget", gameObject);
        tweenHash.Add("onupdate", "FeverTweenUpdate");
        tweenHash.Add("oncomplete", "FeverTweenComplete");

        tweening = true;
        iTween.ValueTo(gameObject, tweenHash);

        yield break;
    }

    protected virtual void FeverTweenUpdate(float iptFever)
    {
        displayedFever = iptFever;
        feverGauge.fillAmount = iptFever;
    }

    protected virtual void FeverTweenComplete()
    {
        tweening = false;
    }

    /// <summary>
    /// ResetFever sets this to zero, and OnFeverEnd calls ResetFever.
    /// </summary>
    public int getFeverTotalCount()
    {
        return feverTotalCount;
    }

    public float getFeverCount()
    {
        return currentCount;
    }

    /// <summary>
    /// Changes only the fill, not currentCount; while counting, the next Update overwrites it.
    /// </summary>
    public void SetFeverGauge(float f)
    {
      feverGauge.fillAmount = f;
    }
    /// <summary>
    /// Read only in Start, where it sets the size of the per-frame tint step.
    /// </summary>
    private float tintTime = 1000f;
    /// <summary>
    /// Color takes components in 0..1, so the 0..255 values are divided by 255.
    /// </summary>
    public UnityEngine.Color tintColor = new Color(95 / 255f, 151 / 255f, 174 / 255f);
    private Color originalColor = Color.white;
}
