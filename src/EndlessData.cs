using System;

/// <summary>
/// Endless-mode record and the balls the endless mode may hand out.
/// </summary>
[Serializable]
public class EndlessData
{
    public int bestWave;
    public int bestWaveTime;
    public int[] shopItem;
    /// <summary>
    /// By ball id: balls StageManager.ReselectBall may pick.
    /// </summary>
    public bool[] unlocked;
}
