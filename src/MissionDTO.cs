using System.Collections.Generic;

/// <summary>
/// A mission definition. Progress is kept in PlayerData.mission under Id. Limits of -1 mean any
/// ball, stage or group.
/// </summary>
public class MissionDTO
{
    public int Id;
    public string Title;
    /// <summary>
    /// Its "%s" is filled with a condition's threshold.
    /// </summary>
    public string Description;
    /// <summary>
    /// A MissionCategory value.
    /// </summary>
    public int Category;
    public int LevelLimit;
    public int StageLimit;
    public int[] PreMissions = new int[0];
    public int BallId1 = -1;
    public int BallId2 = -1;
    public int StageId = -1;
    public int StageGroupId = -1;
    /// <summary>
    /// Levels in rising Threshold order; the last one completes the mission.
    /// </summary>
    public List<ConditionDTO> condition = new List<ConditionDTO>();
}
