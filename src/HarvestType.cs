/// <summary>
/// How a wave is harvested (the WaveDTO harvest type).
/// </summary>
public enum HarvestType
{
    NORMAL_HARVEST = 0,
    EMERGENCY_HARVEST = 1,
}
