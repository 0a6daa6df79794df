using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the mission definitions (set on the scene object): general ones, and group ones tied to a
/// ball or stage.
/// </summary>
public class MissionUIManager : MonoBehaviour
{
    private static MissionUIManager _instance;
    public static MissionUIManager instance
    {
        get
        {
            return _instance;
        }
    }

    public List<MissionDTO> generalMissionData = new List<MissionDTO>();
    public List<MissionDTO> groupMissionData = new List<MissionDTO>();

    void Awake()
    {
        _instance = this;
    }
}
