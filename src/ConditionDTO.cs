using System.Collections.Generic;

/// <summary>
/// One level of a mission: reaching Threshold sends the rewards to the present box.
/// </summary>
public class ConditionDTO
{
    /// <summary>
    /// ItemId is a key of PlayerData.item (see Common.PresentType).
    /// </summary>
    public class Reward
    {
        public int ItemId;
        public int Count;
    }

    public int Threshold;
    public List<Reward> reward = new List<Reward>();
}
