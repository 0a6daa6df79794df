/// <summary>
/// Tutorial messages shown without a target; each value is the tutorialDone index it completes.
/// </summary>
public enum MessageID
{
    SwitchReminder = 2,
}
