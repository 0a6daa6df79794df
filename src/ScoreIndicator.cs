/*
 * Shows a six-digit score that counts up toward a target. addTargetScore shows "+n" and holds n in
 * a buffer; the buffer moves into the target on the next addTargetScore or addScoreToBoard call.
 * Update then raises the shown score by a step set so the count-up takes about 30 frames. The
 * endless stage hides and deactivates the indicator.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreIndicator : MonoBehaviour
{
    private static ScoreIndicator _instance = null;
    public static ScoreIndicator Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        if(_instance == null)
        {
            _instance = this;
        }
    }
    void Start()
    {
        latestScoreAnimator = this.transform.FindChild("Latest").GetComponent<Animator>();
        this.transform.FindChild("Text").GetComponent<Text>().text = Common.CovertIntToString(score, 6) + "";

        if(Game.instance.ActiveStageId == StageAccessor.ENDLESS_STAGE_ID)
        {
            isActive = false;
            this.gameObject.SetActive(false);
        }
    }

    private int score = 0;
    private int targetScore = 0;
    private int addScoreSpeed = 0;
    private int scoreBuffer = 0;
    private Animator latestScoreAnimator;
    private bool isActive = true;

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    void Update()
    {
        // Idle until a commit sets a step, and ResetScore zeroes the step again.
        if (addScoreSpeed == 0)
        {
            return;
        }

        if (score < targetScore)
        {
            score += addScoreSpeed;
            score = (score > targetScore) ? targetScore : score;
        }

        if (!isActive)
        {
            return;
        }

        this.transform.FindChild("Text").GetComponent<Text>().text = Common.CovertIntToString(score, 6) + "";
    }

    /// <summary>
    /// Adds the target score.
    /// </summary>
    /// <param name="add">Add.</param>
    public void addTargetScore(int add)
    {
        // A pending amount is committed before the new one replaces it, so back-to-back additions
        // are not lost.
        if (scoreBuffer > 0)
        {
            addScoreToBoard();
        }

        // When inactive, the amount is neither shown nor buffered, so the target never grows.
        if (!isActive)
        {
            return;
        }
        this.transform.FindChild("Latest").GetComponent<Text>().text = "+" + add;
        latestScoreAnimator.Play("Show", -1, 0);
        scoreBuffer = add;
    }

    /// <summary>
    /// Adds the score to board.
    /// </summary>
    public void addScoreToBoard()
    {
        targetScore += scoreBuffer;
        // The target is capped at 999999.
        if (targetScore >= 999999)
        {
            targetScore = 999999;
        }
        if (targetScore > score)
        {
            // The gap is spread over about 30 frames with a minimum step of 1: a gap of 450 gives
            // 15 per frame; a gap of 20 gives 0, raised to 1, so 20 frames.
            addScoreSpeed = (targetScore - score) / 30;
            addScoreSpeed = (addScoreSpeed < 1) ? 1 : addScoreSpeed;
        }
        scoreBuffer = 0;
    }

    public void ResetScore()
    {
        score = 0;
        targetScore = 0;
        addScoreSpeed = 0;
        scoreBuffer = 0;
    }

    /// <summary>
    /// Returns the committed target, which excludes the buffer and may be ahead of the shown score.
    /// </summary>
    public int getScore()
    {
        return targetScore;
    }
}
