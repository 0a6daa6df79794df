using System;

/// <summary>
/// Best result on one stage, kept in PlayerData.stage under the stage id.
/// </summary>
[Serializable]
public class StageData
{
    public int highscore;
    public int star;
    /// <summary>
    /// When the result was set, as text; empty until then.
    /// </summary>
    public string updateTime;

    public StageData(int highscore, int star, string updateTime)
    {
        this.highscore = highscore;
        this.star = star;
        this.updateTime = updateTime;
    }
}
