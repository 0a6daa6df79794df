/// <summary>
/// What a mission counts (MissionDTO.Category).
/// </summary>
public enum MissionCategory
{
    CLEAR_STAGE_WITH_STAR = 0,
    FINISH_WAVES = 1,
}
