using System;
using System.Collections.Generic;

/// <summary>
/// A spawn point of a wave. An enemy spawned here takes the slot until it is freed (Available).
/// With way finder 4 the enemy follows the track points.
/// </summary>
[Serializable]
public class SlotDTO
{
    public List<float> trackx = new List<float>();
    public List<float> trackz = new List<float>();

    public float InitX { get; private set; }
    public float InitZ { get; private set; }
    /// <summary>
    /// A WayFinder.WAY_FINDER_TYPE value.
    /// </summary>
    public int WayFinder { get; private set; }
    /// <summary>
    /// Row id of queueTable this slot takes enemies from first.
    /// </summary>
    public int AcceptRow { get; private set; }
    public bool Available { get; set; }

    public List<float> Trackx
    {
        get { return trackx; }
    }

    public List<float> Trackz
    {
        get { return trackz; }
    }

    public SlotDTO(float initX, float initZ, int wayFinder, int acceptRow)
    {
        InitX = initX;
        InitZ = initZ;
        WayFinder = wayFinder;
        AcceptRow = acceptRow;
        Available = true;
    }
}
