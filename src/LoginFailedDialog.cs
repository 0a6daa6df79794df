/*
 * A single login-failed dialog that fills its title and body from LocalizationManager, then hides
 * itself until ShowDialog. ShowDialog freezes game time and HideDialog sets the time scale back to
 * 1. Its buttons either retry Game Center authentication or fall back to a local login through
 * TouchToStartLabelController.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginFailedDialog : MonoBehaviour {

    private static LoginFailedDialog _instance;

    public static LoginFailedDialog instance
    {
        get
        {
            return _instance;
        }
    }

    void Start()
    {
        // A second copy destroys itself, so only the first dialog ever answers through instance.
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;

        animator = GetComponent<Animator>();
        title = transform.FindChild("DialogBg/TitleText").GetComponent<Text>();
        title.text = LocalizationManager.dictionary["info_title"];
        dialogText = transform.FindChild("DialogBg/ScrollPanel/DialogText").GetComponent<Text>();
        dialogText.text = LocalizationManager.dictionary["login_failed_warning"];
        
        // Deactivated after setup so the dialog starts hidden with its texts already filled.
        DeactivePanel();
    }

    private Animator animator;
    private Text dialogText;
    private Text title;

    public void ShowDialog()
    {
        ActivePanel();
        Time.timeScale = 0f;
        PanelFading.Instance.SetAlpha(0f);
        animator.SetTrigger("TriggerShow");
    }

    public void HideDialog()
    {
        // Sets the time scale to 1, not to the value it had before ShowDialog.
        Time.timeScale = 1f;
        animator.SetTrigger("TriggerHide");
    }

    public void ActivePanel()
    {
        this.gameObject.SetActive(true);
    }
    public void DeactivePanel()
    {
        this.gameObject.SetActive(false);
    }

    public void TryLoginAgain() {
        HideDialog();
        Game.instance.GetComponent<GameCenterManager>().AuthenticateToGameCenter();
    }

    /// <summary>
    /// If no TouchToStartLabelController exists, this only hides the dialog.
    /// </summary>
    public void LoginLocal()
    {
        HideDialog();
        TouchToStartLabelController ttslc = FindObjectOfType<TouchToStartLabelController>();
        if (ttslc) ttslc.LocalLogin();
    }

    public void DialogCloseCallBack()
    {

    }
}
