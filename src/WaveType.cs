/// <summary>
/// Kind of wave banner. normalWave and bossWave equal WaveDTO.Type (0 normal, 1 boss).
/// </summary>
public enum WaveType
{
    normalWave = 0,
    bossWave = 1,
    TimeWarning = 2,
}
