using System;

/// <summary>
/// Draw data of an enemy-pool entry for a random wave: its weight and the row it is queued in.
/// </summary>
[Serializable]
public class RandomEnemyAdditionalData
{
    public int rarity;
    public int preferRow;

    public RandomEnemyAdditionalData(int rarity, int preferSlot)
    {
        this.rarity = rarity;
        this.preferRow = preferSlot;
    }
}
