using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Touch to start" of the title screen. On Start it waits up to sdkLoginWait real seconds for the
/// SDK sign-in, then signs in to the platform through GameCenterManager, which runs Game.InitData
/// and then enables the touch. A tap then goes on to the intro comic on a first run, otherwise
/// home. Children: "Label" (the blinking text, hidden until enabled) and "Tips" (a Text).
/// </summary>
public class TouchToStartLabelController : MonoBehaviour
{
    private static TouchToStartLabelController _instance;
    public static TouchToStartLabelController instance
    {
        get
        {
            return _instance;
        }
    }

    public const string COMIC_SCENE = "ComicScene";
    public const string HOME_SCENE = "StageSelectScene";

    public float sdkLoginWait = 3f;
    public bool CanClick { get; set; }

    private GameObject label;
    private Text tips;
    private bool touchEnabled;

    void Awake()
    {
        _instance = this;
        label = transform.FindChild("Label").gameObject;
        tips = transform.FindChild("Tips").GetComponent<Text>();
        label.SetActive(false);
        tips.text = string.Empty;
    }

    void Start()
    {
        StartCoroutine(SignIn());
    }

    private IEnumerator SignIn()
    {
        float waited = 0f;
        while (!PeldaraSDKHelper.hasLogined && waited < sdkLoginWait)
        {
            yield return null;
            waited += Time.unscaledDeltaTime;
        }
        GameCenterManager gameCenter = Game.instance.GetComponent<GameCenterManager>();
        if (gameCenter != null)
        {
            gameCenter.AuthenticateToGameCenter();
        }
        else
        {
            LocalLogin();
        }
    }

    void Update()
    {
        // Dialogs stop time; a tap on them is not a tap on the title.
        if (touchEnabled && CanClick && Time.timeScale > 0 && Input.GetMouseButtonUp(0))
        {
            OnPressed();
        }
    }

    public void EnableTouchScreen()
    {
        touchEnabled = true;
        label.SetActive(true);
    }

    public void ShowTipsLoginSuccess()
    {
        tips.text = LocalizationManager.dictionary["login_success_tips"];
    }

    public void ShowTipsLoginFailed()
    {
        tips.text = LocalizationManager.dictionary["login_failed_tips"];
    }

    /// <summary>
    /// Starts the game once sign-in has loaded the player's data.
    /// </summary>
    public void OnPressed()
    {
        if (!CanClick || Game.instance.playerData == null)
        {
            return;
        }
        CanClick = false;
        AudioManager.Instance.PlaySfx("se_buttonPressed", 0.2f, 1f, 0f, false, 255);
        if (Game.instance.isFirstTime || PlayerPrefs.GetInt("ComicOnce", 0) == 0)
        {
            SceneManager.Instance.ChangeScene(COMIC_SCENE);
        }
        else
        {
            Game.instance.stagePlayData.nextTag = FooterScript.CurrentTag.HOME;
            SceneManager.Instance.ChangeScene(HOME_SCENE);
        }
    }

    /// <summary>
    /// Plays on this device's own data, without an account.
    /// </summary>
    public void LocalLogin()
    {
        Game.instance.InitData(string.Empty);
        if (ProcessingPanel.instance != null)
        {
            ProcessingPanel.instance.Hide();
        }
        EnableTouchScreen();
        CanClick = true;
    }
}
