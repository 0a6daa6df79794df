/*
 * Counts a stage timer down by measuring real frame time between Update calls, filling a gauge and
 * showing whole seconds. At 10 seconds or less it plays WaveIndicator's time warning once and
 * pulses the text between red and white; at zero it stops and calls onTimeEnd once. SetCountDown
 * sets the duration and re-arms the warning; StartCountDown, PauseCountDown and ResumeCountDown
 * switch counting. A negative duration hides the display.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeIndicator : MonoBehaviour
{

    private static TimeIndicator _instance;
    public static TimeIndicator Instance { get { return _instance; } }


    /// <summary>
    /// Remaining time as a fraction of gameTime, used as the gauge fill.
    /// </summary>
    private float normalizedTime = 1f;
    private float gameTime;
    /// <summary>
    /// The game time gauge.
    /// </summary>
    private Image gameTimeGauge;

    /// <summary>
    /// The game time text.
    /// </summary>
    private Text gameTimeText;
    private Image gameTimeFrame;

    public delegate void VoidDelegate();
    public VoidDelegate onTimeEnd;

    private float currentTime = 0;
    /// <summary>
    /// Updated every frame even while paused, so paused time is not subtracted when counting
    /// resumes.
    /// </summary>
    private float lastCountingTime = 0;
    private bool countingFlag;

    /// <summary>
    /// Warning indicator showed.
    /// </summary>
    private bool _warningIndicatorShowed = false;

    private bool isActive = true;

    /// <summary>
    /// Green and blue share this value for the red-white pulse; animatingDirection flips at 0 and
    /// 1.
    /// </summary>
    private float animatingWhite = 1f;
    private float animatingDirection = 1f;
    private float animatingSpeed = 3f;

    /// <summary>
    /// References are found in Awake so SetCountDown can be called before Start.
    /// </summary>
    void Awake()
    {
        gameTimeGauge = this.transform.FindChild("Gauge").GetComponent<Image>();
        gameTimeText = this.transform.FindChild("CountDown").GetComponent<Text>();
        gameTimeFrame = this.GetComponent<Image>();
    }

    // Use this for initialization
    void Start()
    {

        if (!_instance)
        {
            _instance = this;
        }

        if(Game.instance.ActiveStageId == StageAccessor.STAFF_STAGE_ID)
        {
            isActive = false;
            this.gameObject.SetActive(false);
        }
    }

    public void SetCountDown(float pGameTime)
    {
        if (!isActive)
        {
            return;
        }

        if (pGameTime < 0)
        {
            // A negative time means no limit: 100000 s is used and the gauge, text and frame are
            // hidden until a limited countdown shows them again.
            pGameTime = 100000f;
            gameTimeGauge.enabled = false;
            gameTimeText.enabled = false;
            gameTimeFrame.enabled = false;
        }
        else
        {
            gameTimeGauge.enabled = true;
            gameTimeText.enabled = true;
            gameTimeFrame.enabled = true;
        }

        // Clears any shown warning so it can fire again for the new countdown.
        WaveIndicator.Instance.HideRedWarning();
        _warningIndicatorShowed = false;

        gameTime = pGameTime;
        currentTime = gameTime;
        normalizedTime = 1f;
    }

    /// <summary>
    /// Adds the count down.
    /// </summary>
    /// <param name="addGameTime">Added game time.</param>
    public void AddCountDown(float addGameTime)
    {
        // Both totals grow, so the gauge rises: gameTime 60 and currentTime 5 plus 10 become 70
        // and 15, a fill of about 0.21.
        gameTime += addGameTime;
        currentTime += addGameTime;
    }

    public void StartCountDown()
    {
        countingFlag = true;
        gameTimeText.color = Color.white;
        animatingWhite = 1f;
        animatingDirection = 1f;
    }

    public void PauseCountDown()
    {
        WaveIndicator.Instance.HideRedWarning();
        countingFlag = false;
    }

    public void ResumeCountDown()
    {
        countingFlag = true;
    }

    void Update()
    {
        if (countingFlag)
        {
            // Time.time follows the time scale, so time spent with the scale at 0 is not
            // subtracted.
            currentTime -= Time.time - lastCountingTime;
            normalizedTime = currentTime / gameTime;

            if (currentTime <= 10)
            {
                if (!_warningIndicatorShowed)
                {
                    _warningIndicatorShowed = true;
                    WaveIndicator.Instance.PlayWaveAniamtion(WaveType.TimeWarning, 0, null);
                    WaveIndicator.Instance.ShowRedWarning();
                }

                // Moves 6 per second, so the text swings from white to red in about a sixth of a
                // second.
                animatingWhite = animatingWhite + animatingDirection * animatingSpeed * 2 * Time.deltaTime;
                if (animatingWhite >= 1f && animatingDirection > 0)
                {
                    animatingDirection = -1f;
                }
                if (animatingWhite <= 0f && animatingDirection < 0f)
                {
                    animatingDirection = 1f;
                }
                animatingWhite = Mathf.Clamp01(animatingWhite);
                gameTimeText.color = new Color(1f, animatingWhite, animatingWhite);
            }

            // Clamps to zero and clears the flag first, so onTimeEnd runs only once per countdown.
            if (currentTime <= 0)
            {
                currentTime = 0f;
                normalizedTime = 0f;
                countingFlag = false;
                if (onTimeEnd != null)
                {
                    onTimeEnd();
                }
            }
        }
        lastCountingTime = Time.time;

        if (!isActive)
        {
            return;
        }
        gameTimeGauge.fillAmount = normalizedTime;
        // Rounds up and pads to two digits: 9.2 shows "10" and 4.5 shows "05".
        gameTimeText.text = string.Format("{0:D2}", Mathf.CeilToInt(currentTime));
    }

    /// <summary>
    /// Hides the red warning.
    /// </summary>
    public void HideRedWarning()
    {
        WaveIndicator.Instance.HideRedWarning();
        _warningIndicatorShowed = false;
        gameTimeText.color = Color.white;
    }

    /// <summary>
    /// Disable this instance.
    /// </summary>
    public void Disable()
    {
        WaveIndicator.Instance.HideRedWarning();
        this.gameObject.SetActive(false);
    }

    public int getTimeSpend()
    {
        // Includes time added by AddCountDown and truncates: gameTime 70 with 15.5 left gives 54.
        return (int)(gameTime - currentTime);
    }

    public float GetCurrentTime()
    {
        return currentTime;
    }
}
