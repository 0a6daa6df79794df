/// <summary>
/// The reminder tutorials of a run (StageManager.NeedRemindSkillTutorial and
/// NeedRemindSwitchTutorial); each value indexes remindCount.
/// </summary>
public partial class StageManager
{
	public enum TutorialType
	{
		SKILL = 0,
		SWITCH = 1
	}
}
