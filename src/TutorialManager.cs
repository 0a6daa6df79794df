using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial overlay: "Mask" (dark cover), "Pointer" (points at a screen position), "Message" with a
/// "Text" child, and the "EnemyInstruction" / "ItemIntroduction" panels. A tutorial id indexes
/// PlayerData.tutorialDone; it is shown only while not done and counts as done when the player
/// taps it away. Its text is the localized "tutorial_&lt;id&gt;".
/// </summary>
public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Tutorials of the stage, as indexes into PlayerData.tutorialDone. Both upgrade tutorials are
    /// the one due at wave 4 (index 1, Common.Tutorial.UnlockFirstCat).
    /// </summary>
    public enum TUTTYPE
    {
        SKILL_SLOT_UPGRADE_TUTORIAL = 1,
        COST_UPGRADE_TUTORIAL = 1,
        CatSoul = 3,
        SKILL_TIME_OVER = 4,
    }

    private static TutorialManager _instance;
    public static TutorialManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public bool IsShowingTutorial { get; private set; }

    /// <summary>
    /// Real seconds a reminder stays up unless tapped away.
    /// </summary>
    public float remindTime = 3f;

    private Canvas canvas;
    private GameObject mask;
    private RectTransform pointer;
    private GameObject message;
    private Text messageText;
    private GameObject enemyInstruction;
    private GameObject itemIntroduction;

    private int currentId = -1;
    private bool pausedGame;
    private float savedTimeScale = 1f;
    private int shownFrame;
    private float autoHideLeft;

    void Awake()
    {
        _instance = this;
        Transform tr = transform;
        canvas = GetComponentInParent<Canvas>();
        mask = tr.FindChild("Mask").gameObject;
        pointer = (RectTransform)tr.FindChild("Pointer");
        message = tr.FindChild("Message").gameObject;
        messageText = tr.FindChild("Message/Text").GetComponent<Text>();
        enemyInstruction = tr.FindChild("EnemyInstruction").gameObject;
        itemIntroduction = tr.FindChild("ItemIntroduction").gameObject;
        HideParts();
        enemyInstruction.SetActive(false);
        itemIntroduction.SetActive(false);
    }

    void Update()
    {
        if (!IsShowingTutorial)
        {
            return;
        }
        if (autoHideLeft > 0)
        {
            autoHideLeft -= Time.unscaledDeltaTime;
            if (autoHideLeft <= 0)
            {
                Hide();
                return;
            }
        }
        // A tap in the frame that showed the tutorial does not close it.
        if (Time.frameCount > shownFrame && Input.GetMouseButtonUp(0))
        {
            Hide();
        }
    }

    /// <summary>
    /// Tutorial id pointing at a screen position; the game waits while it shows.
    /// </summary>
    public void ShowTutorial(Vector2 screenPos, int id)
    {
        if (IsDone(id) || IsShowingOther(id))
        {
            return;
        }
        Show(id, true, GetText("tutorial_" + id));
        PointAt(screenPos);
    }

    /// <summary>
    /// A pointer with no message and no id; a message shown next (see
    /// ShowTutorialWithoutTargetLater) joins it.
    /// </summary>
    public void ShowTutorial(Vector2 screenPos, KindOfInformation kind)
    {
        Show(-1, false, null);
        PointAt(screenPos);
    }

    public void ShowTutorialWithoutTarget(int id, bool pauseGame = true)
    {
        if (IsDone(id) || IsShowingOther(id))
        {
            return;
        }
        // A pointer-only tutorial on screen keeps its pointer.
        bool keepPointer = IsShowingTutorial && currentId < 0 && pointer.gameObject.activeSelf;
        Show(id, pauseGame, GetText("tutorial_" + id));
        pointer.gameObject.SetActive(keepPointer);
    }

    public IEnumerator ShowTutorialWithoutTargetLater(float delay, MessageID id, bool pauseGame)
    {
        yield return CoroutineUtil.WaitForRealSeconds(delay);
        ShowTutorialWithoutTarget((int)id, pauseGame);
    }

    /// <summary>
    /// Reminder to use the skill, pointing at the cat; it closes by itself after remindTime.
    /// </summary>
    public void ShowRemindSkillTutorial(Vector2 screenPos)
    {
        Show(-1, false, GetText("tutorial_remind_skill"));
        PointAt(screenPos);
        autoHideLeft = remindTime;
    }

    /// <summary>
    /// Reminder to switch balls, pointing at the switch button ("UISpaceholder1").
    /// </summary>
    public void ShowRemindSwitchTutorial()
    {
        Show(-1, false, GetText("tutorial_remind_switch"));
        autoHideLeft = remindTime;
        GameObject target = GameObject.Find("UISpaceholder1");
        if (target == null)
        {
            pointer.gameObject.SetActive(false);
            return;
        }
        Vector3 worldPos = target.transform.position;
        worldPos.z += 10;
        worldPos.x -= 3;
        PointAt(Camera.main.WorldToScreenPoint(worldPos));
    }

    /// <summary>
    /// A position on the tutorial canvas (centre origin) as a screen position.
    /// </summary>
    public Vector2 ConvertUIToScreenPos(Vector2 uiPos)
    {
        return uiPos * canvas.scaleFactor + new Vector2(Screen.width / 2f, Screen.height / 2f);
    }

    /// <summary>
    /// Puts the overlay back on its parent's origin, over the home UI.
    /// </summary>
    public void AdjustCanvasInHomeUI()
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Closes the tutorial on screen; a tutorial id counts as done from now on.
    /// </summary>
    public void Hide()
    {
        HideParts();
        IsShowingTutorial = false;
        autoHideLeft = 0;
        // Time comes back only if nothing else changed it meanwhile.
        if (pausedGame && Time.timeScale == 0)
        {
            Time.timeScale = savedTimeScale;
        }
        pausedGame = false;
        if (currentId >= 0)
        {
            MarkDone(currentId);
        }
        currentId = -1;
    }

    public void ActiveEnemyInstruction()
    {
        enemyInstruction.SetActive(true);
    }

    public void DeactiveEnemyInstruction()
    {
        enemyInstruction.SetActive(false);
    }

    public void ActiveItemIntroduction()
    {
        itemIntroduction.SetActive(true);
    }

    public void DeactiveItemIntroduction()
    {
        itemIntroduction.SetActive(false);
    }

    private void Show(int id, bool pauseGame, string text)
    {
        currentId = id;
        IsShowingTutorial = true;
        shownFrame = Time.frameCount;
        autoHideLeft = 0;
        mask.SetActive(true);
        message.SetActive(text != null);
        messageText.text = text ?? string.Empty;
        if (pauseGame && !pausedGame)
        {
            savedTimeScale = Time.timeScale;
            Time.timeScale = 0;
            pausedGame = true;
        }
    }

    private void PointAt(Vector2 screenPos)
    {
        pointer.gameObject.SetActive(true);
        pointer.anchoredPosition = (screenPos - new Vector2(Screen.width / 2f, Screen.height / 2f)) / canvas.scaleFactor;
    }

    private void HideParts()
    {
        mask.SetActive(false);
        pointer.gameObject.SetActive(false);
        message.SetActive(false);
    }

    private bool IsDone(int id)
    {
        bool[] done = Game.instance.playerData.tutorialDone;
        return id >= 0 && id < done.Length && done[id];
    }

    /// <summary>
    /// Another tutorial id is on screen; pointers and reminders give way instead.
    /// </summary>
    private bool IsShowingOther(int id)
    {
        return IsShowingTutorial && currentId >= 0 && currentId != id;
    }

    private void MarkDone(int id)
    {
        Game.instance.playerData.tutorialDone[id] = true;
        Game.instance.saveLocalUserData();
        new EventLogData().SaveEventData(EventLogData.EventType.FinishTutorial, id.ToString());
        EventLog.Save(EventLog.EventType.Tutorial, id.ToString());
    }

    private static string GetText(string key)
    {
        string text;
        return LocalizationManager.dictionary.TryGetValue(key, out text) ? text : string.Empty;
    }
}
