using UnityEngine;

/// <summary>
/// Settings panel, opened and closed by animation events.
/// </summary>
public class ConfigScript : MonoBehaviour
{
    public const string STAFF_SCENE = "StaffScene";

    private static ConfigScript _instance;
    public static ConfigScript instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Runs after Awake has set the instance: the panel stays hidden until it is opened.
    /// </summary>
    void Start()
    {
        DeactivePanel();
    }

    public void ActivePanel()
    {
        gameObject.SetActive(true);
    }

    public void DeactivePanel()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The "Staff" button: the credits stage, once the highest unlocked wave passes 30.
    /// </summary>
    public void StaffButtonPressed()
    {
        if (!Game.instance.IsStaffUnlocked())
        {
            return;
        }
        EventLog.Save(EventLog.EventType.ButtonClick, EventLog.ButtonClick.ConfigStaff.ToString());
        Game.instance.ActiveStageId = StageAccessor.STAFF_STAGE_ID;
        Game.instance.InitOnePlayData();
        SceneManager.Instance.ChangeScene(STAFF_SCENE);
    }
}
