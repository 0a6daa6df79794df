/// <summary>
/// A kind of daily mission: do TYPE condition times in one day for the reward. Reward types are
/// those of the login rewards: 0 coin, 1 stamina, 2 revive, 3 time revive, 1000 + n fragments of
/// ball n.
/// </summary>
public class DailyMission
{
    public enum TYPE
    {
        EXCUTE_SKILL = 0,
        FINISH_WAVES = 1,
    }

    /// <summary>
    /// Every daily mission; a day's missions are drawn from these.
    /// </summary>
    public static readonly DailyMission[] All = new DailyMission[]
    {
        new DailyMission(1, TYPE.EXCUTE_SKILL, 10, 0, 500),
        new DailyMission(2, TYPE.EXCUTE_SKILL, 30, 2, 1),
        new DailyMission(3, TYPE.FINISH_WAVES, 1, 0, 1000),
        new DailyMission(4, TYPE.FINISH_WAVES, 3, 1, 2),
        new DailyMission(5, TYPE.EXCUTE_SKILL, 50, 1004, 5),
    };

    public int id;
    public TYPE type;
    public int condition;
    public int rewardType;
    public int rewardNum;

    public DailyMission(int id, TYPE type, int condition, int rewardType, int rewardNum)
    {
        this.id = id;
        this.type = type;
        this.condition = condition;
        this.rewardType = rewardType;
        this.rewardNum = rewardNum;
    }

    public static DailyMission GetById(int id)
    {
        for (int i = 0; i < All.Length; i++)
        {
            if (All[i].id == id)
            {
                return All[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The localized task text ("daily_mission_" + type, its "%s" filled with the condition).
    /// </summary>
    public string GetDescription()
    {
        return LocalizationManager.GetReplacableString("daily_mission_" + (int)type, new string[] { condition.ToString() });
    }
}
