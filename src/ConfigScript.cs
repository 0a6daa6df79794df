using UnityEngine;

/// <summary>
/// Settings panel, opened and closed by animation events: the music, sound and tutorial
/// switches, and the staff roll.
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
        RefreshSwitches();
    }

    public void DeactivePanel()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The music switch: muted at once, and kept (SquaishPersistence).
    /// </summary>
    public void MusicSwitchPressed()
    {
        SquaishPersistence.Instance.MuteBGM((SquaishPersistence.Instance.AudioMute & 1) == 0);
        AudioManager.Instance.UpdateMusicSettings();
        RefreshSwitches();
    }

    public void SoundSwitchPressed()
    {
        SquaishPersistence.Instance.MuteSFX((SquaishPersistence.Instance.AudioMute & 2) == 0);
        AudioManager.Instance.UpdateMusicSettings();
        RefreshSwitches();
    }

    /// <summary>
    /// The tutorial switch: on, the next run starts with the tutorials again
    /// (Game.CheckIfNeedResetTutorial).
    /// </summary>
    public void TutorialSwitchPressed()
    {
        Game.instance.playerData.settingTutorialOn = !Game.instance.playerData.settingTutorialOn;
        Game.instance.saveLocalUserData();
        RefreshSwitches();
    }

    /// <summary>
    /// Each switch's "Off" mark shows while it is off.
    /// </summary>
    private void RefreshSwitches()
    {
        int mute = SquaishPersistence.Instance.AudioMute;
        transform.FindChild("Music/Off").gameObject.SetActive((mute & 1) != 0);
        transform.FindChild("Sound/Off").gameObject.SetActive((mute & 2) != 0);
        transform.FindChild("Tutorial/Off").gameObject.SetActive(!Game.instance.playerData.settingTutorialOn);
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
