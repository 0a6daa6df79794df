using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number in a Text on the same object that rolls from the shown value toward a target, about
/// 30 frames for any gap. The Text always holds a plain integer.
/// </summary>
public class HeaderCoinIndicator : MonoBehaviour
{
    public enum IndicatorType
    {
        Coin,
        Stamina,
        Ruby,
        Revive,
        TimeRevive,
    }

    public IndicatorType indicatorType;

    private Text numberText;
    private int current;
    private int target;
    private int step;
    private bool paused;

    /// <summary>
    /// It starts from what the player holds of its type.
    /// </summary>
    protected virtual void Awake()
    {
        current = target = Balance();
        ShowNumber();
    }

    protected void Update()
    {
        if (paused || current == target)
        {
            return;
        }
        if (current < target)
        {
            current = Mathf.Min(current + step, target);
        }
        else
        {
            current = Mathf.Max(current - step, target);
        }
        ShowNumber();
    }

    public void AddTargetNumber(int delta)
    {
        SetTarget(target + delta);
    }

    /// <summary>
    /// Rolls from the shown number to value.
    /// </summary>
    public void Set(int value)
    {
        SetTarget(value);
    }

    /// <summary>
    /// Shows from at once, then rolls to to.
    /// </summary>
    public void Set(int from, int to)
    {
        current = from;
        ShowNumber();
        SetTarget(to);
    }

    /// <summary>
    /// Rolls to the player's balance of this indicator's type.
    /// </summary>
    public void Refresh()
    {
        Set(Balance());
    }

    private int Balance()
    {
        switch (indicatorType)
        {
            case IndicatorType.Stamina:
                return Game.instance.getRealStamina();
            case IndicatorType.Ruby:
                return Game.instance.getUserRuby();
            case IndicatorType.Revive:
                return Game.instance.getUserRevive();
            case IndicatorType.TimeRevive:
                return Game.instance.getUserTimeReviveCount();
            default:
                return Game.instance.getUserCoin();
        }
    }

    /// <summary>
    /// Holds the shown number until ResumePlay; targets still change meanwhile.
    /// </summary>
    public void PausePlay()
    {
        paused = true;
    }

    public void ResumePlay()
    {
        paused = false;
    }

    /// <summary>
    /// The Text is looked up here as well, since an inactive indicator can be set before Awake.
    /// </summary>
    private void ShowNumber()
    {
        if (numberText == null)
        {
            numberText = GetComponent<Text>();
        }
        numberText.text = current.ToString();
    }

    private void SetTarget(int value)
    {
        target = value;
        step = Mathf.Max(1, Mathf.Abs(target - current) / 30);
    }
}
