using System;

/// <summary>
/// Progress of one mission, kept in PlayerData.mission under the mission id.
/// </summary>
[Serializable]
public class MissionData
{
    public int count;
    public bool isDone;
}
