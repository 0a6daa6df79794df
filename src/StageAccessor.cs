using UnityEngine;

/// <summary>
/// Stage ids and stage definitions. A stage is the JSON text asset Resources/Stage/&lt;id&gt;.
/// </summary>
public class StageAccessor
{
    public const int ENDLESS_STAGE_ID = 65535;
    public const int STAFF_STAGE_ID = 65534;
    public const int TIANTI_STAGE_ID = 65533;

    private const string STAGE_PATH = "Stage/";

    public enum StaffStageId
    {
        Normal = STAFF_STAGE_ID,
    }

    /// <summary>
    /// A fresh copy of the stage definition, or null when no stage has this id.
    /// </summary>
    public JSONObject getStageInfoById(int stageId)
    {
        TextAsset asset = Resources.Load(STAGE_PATH + stageId) as TextAsset;
        if (asset == null)
        {
            return null;
        }
        return new JSONObject(asset.text);
    }
}
