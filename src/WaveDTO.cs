using System;
using System.Collections.Generic;

/// <summary>
/// One wave: its spawn slots and, per row id, the enemies still to spawn. Serializable because a
/// run in progress is saved inside StageSaveData.
/// </summary>
[Serializable]
public class WaveDTO
{
    private int id;
    private int harvestType;
    private int harvestCount;

    public List<SlotDTO> slots = new List<SlotDTO>();
    public Dictionary<int, Queue<EnemyDTO>> queueTable = new Dictionary<int, Queue<EnemyDTO>>();

    /// <summary>
    /// The wave number it belongs to; 0 marks the placeholder wave before the first one.
    /// </summary>
    public int Order { get; private set; }
    /// <summary>
    /// (int)WaveType: 0 normal, 1 boss.
    /// </summary>
    public int Type { get; private set; }
    /// <summary>
    /// Total enemy cost a random wave is filled up to.
    /// </summary>
    public int Capacity { get; private set; }

    public WaveDTO(int id, int order, int type, int capacity, int harvestType, int harvestCount = 0)
    {
        this.id = id;
        Order = order;
        Type = type;
        Capacity = capacity;
        this.harvestType = harvestType;
        this.harvestCount = harvestCount;
    }
}
