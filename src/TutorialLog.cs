/// <summary>
/// Analytics for the first-play steps: each step is sent as a Tutorial event with the step as key.
/// </summary>
public class TutorialLog
{
    public enum TutorialStepType
    {
        WaveStart,
        ShowResult,
        ClickResultOK,
        WaveResult,
    }

    public static void Save(TutorialStepType step, string data)
    {
        EventLog.SaveWithParameters(EventLog.EventType.Tutorial, step.ToString(), data);
    }
}
