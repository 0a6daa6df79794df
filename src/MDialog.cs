/*
 * Drives one persistent pop-up dialog that other code reaches through the static instance. Each
 * Show method activates the panel and calls SetMode to choose which content panel and buttons are
 * visible. It then fills in text, in most variants pauses the game with Time.timeScale = 0, fires
 * the show trigger and stores the delegates to run on close. Button handlers only record which
 * button was pressed and fire the hide trigger. DialogCloseCallBack later deactivates the panel,
 * restores the time scale unless an EndlessPopUpMenu exists, and runs the delegate matching the
 * recorded button. While a shop-and-ad dialog is open, Update calls its refresh delegate each
 * frame to keep the ad countdown current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MDialog : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake; any later instance destroys itself before touching it, so
    /// this keeps pointing at the first dialog.
    /// </summary>
    private static MDialog _instance;

    private Animator animator;
    private Text title;
    private Text content;

    private Transform dialogFadeTran;
    private ScrollRect scrollRect;

    /// <summary>
    /// Five alternative content panels under the scroll area, of which SetMode leaves at most one
    /// active: plain text, three lines, reward, shop-and-ad, and shop-only.
    /// </summary>
    private Transform dialogText;
    private Transform dialogText2;
    private Transform dialogText3;
    private Transform dialogText4;
    private Transform dialogText5;

    /// <summary>
    /// Cached by the not-enough-coin and not-enough-stamina dialogs so their per-frame refresh
    /// delegates can reach the ad button and its label without searching the hierarchy each frame.
    /// </summary>
    private GameObject adButton;
    private Transform adDesc;
    private Transform tr;

    private Text line1;
    private Text line2;
    private Text line3;
    private Image dialogImage;
    private Image dialogImage2;
    private Image dialogImage3;
    private Image dialogImage4;

    private Image dialogFooterImage1;
    private Image dialogFooterImage2;

    private Text rewardLine1;
    private Text rewardLine2;
    private Text rewardLine3;
    private Text rewardLine4;
    private Animator rewardAnimator;

    /// <summary>
    /// Records the last pressed button; DialogCloseCallBack switches on it. It is never reset after
    /// closing, so it holds the previous choice until another handler overwrites it.
    /// </summary>
    private ClickedButton clickedButton = ClickedButton.OK;
    public delegate void DialogCloseDelegate();
    public delegate void DialogAdRefreshDelegate();
    /// <summary>
    /// Run for the OK case. The Yes/No dialog also stores its No delegate here, so a plain hide
    /// runs the No path.
    /// </summary>
    private DialogCloseDelegate dialogCallBack;
    private DialogCloseDelegate dialogYesCallBack;
    private DialogCloseDelegate dialogNoCallBack;
    private DialogCloseDelegate dialogShopCallBack;
    private DialogCloseDelegate dialogAdCallBack;
    /// <summary>
    /// Polled by Update every frame while the panel is active. Only ShowDialogWithShopAndAdOptions
    /// assigns it, and DialogCloseCallBack sets it to null.
    /// </summary>
    private DialogAdRefreshDelegate dialogAdRefreshCallback;
    private enum ClickedButton
    {
        OK,
        Yes,
        No,
        Shop,
        Ad
    }

    public static MDialog instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // A duplicate dialog, for example one in a reloaded scene, removes its own GameObject and
        // returns before caching anything, so the persistent instance stays in use.
        if (_instance != null)
        {
          Destroy(gameObject);
          return;
        }

        DontDestroyOnLoad(gameObject);
        _instance = this;

        animator = GetComponent<Animator>();

        tr = transform;

        // Each child path must exist with the stated component, or GetComponent on a missing child
        // throws here and the dialog never finishes initialising.
        title = tr.FindChild("DialogBg/TitleText").GetComponent<Text>();
        dialogFooterImage1 = tr.FindChild("DialogBg/DialogFooter1").GetComponent<Image>();
        dialogFooterImage2 = tr.FindChild("DialogBg/DialogFooter2").GetComponent<Image>();
        content = tr.FindChild("DialogBg/ScrollPanel/DialogText").GetComponent<Text>();
        line1 = tr.FindChild("DialogBg/ScrollPanel/DialogText2/Line1").GetComponent<Text>();
        line2 = tr.FindChild("DialogBg/ScrollPanel/DialogText2/Line2").GetComponent<Text>();
        line3 = tr.FindChild("DialogBg/ScrollPanel/DialogText2/Line3").GetComponent<Text>();
        rewardAnimator = tr.FindChild("DialogBg/ScrollPanel/DialogText3").GetComponent<Animator>();
        rewardLine1 = tr.FindChild("DialogBg/ScrollPanel/DialogText3/rewardText").GetComponent<Text>();
        rewardLine2 = tr.FindChild("DialogBg/ScrollPanel/DialogText3/rewardText2").GetComponent<Text>();
        rewardLine3 = tr.FindChild("DialogBg/ScrollPanel/DialogText3/rewardText3").GetComponent<Text>();
        rewardLine4 = tr.FindChild("DialogBg/ScrollPanel/DialogText3/rewardText4").GetComponent<Text>();


        dialogImage = tr.FindChild("DialogBg/ScrollPanel/DialogText3/rewardImage").GetComponent<Image>();
        dialogImage2 = tr.FindChild("DialogBg/ScrollPanel/DialogText3/rewardImage2").GetComponent<Image>();
        dialogImage3 = tr.FindChild("DialogBg/ScrollPanel/DialogText3/rewardImage3").GetComponent<Image>();
        dialogImage4 = tr.FindChild("DialogBg/ScrollPanel/DialogText3/rewardImage4").GetComponent<Image>();

        dialogFadeTran = tr.FindChild("DialogFade").transform;
        scrollRect = tr.FindChild("DialogBg/ScrollPanel").GetComponent<ScrollRect>();
        dialogText = tr.FindChild("DialogBg/ScrollPanel/DialogText");
        dialogText2 = tr.FindChild("DialogBg/ScrollPanel/DialogText2");
        dialogText3 = tr.FindChild("DialogBg/ScrollPanel/DialogText3");
        dialogText4 = tr.FindChild("DialogBg/ScrollPanel/DialogText4");
        dialogText5 = tr.FindChild("DialogBg/ScrollPanel/DialogText5");

        // The dialog starts hidden; every Show variant calls ActivePanel before using it.
        DeactivePanel();
    }

    /// <summary>
    /// Shared resets come first: button labels are reapplied, the reward animation is turned off,
    /// the extra reward images and the close button are hidden, and footer 1 is shown. The branch
    /// then picks the content panel and buttons. A mode outside 1–7 applies only these resets and
    /// leaves the panels as the previous dialog set them. Title and body text are not touched, so
    /// text set before a call survives it.
    /// </summary>
    private void SetMode(int mode)
    {
        InitBaseText();
        rewardAnimator.enabled = false;
        dialogImage2.gameObject.SetActive(false);
        dialogImage3.gameObject.SetActive(false);
        dialogImage4.gameObject.SetActive(false);
        dialogFooterImage1.gameObject.SetActive(true);
        dialogFooterImage2.gameObject.SetActive(false);
        tr.FindChild("DialogBg/ButtonClose").gameObject.SetActive(false);
        // Mode 1 shows the single text body with the OK button.
        if (mode == 1)
        {
            dialogText.gameObject.SetActive(true);
            dialogText2.gameObject.SetActive(false);
            dialogText3.gameObject.SetActive(false);
            dialogText4.gameObject.SetActive(false);
            dialogText5.gameObject.SetActive(false);
            dialogImage.gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonOk").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonOkBase").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonYes").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNo").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonYesBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNoBase").gameObject.SetActive(false);
        }
        else if (mode == 2)
        {
            dialogText2.gameObject.SetActive(true);
            dialogText.gameObject.SetActive(false);
            dialogText3.gameObject.SetActive(false);
            dialogText4.gameObject.SetActive(false);
            dialogText5.gameObject.SetActive(false);
            dialogImage.gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonOk").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonOkBase").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonYes").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNo").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonYesBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNoBase").gameObject.SetActive(false);
        }
        else if (mode == 3)
        {
            dialogText.gameObject.SetActive(true);
            dialogText2.gameObject.SetActive(false);
            dialogText3.gameObject.SetActive(false);
            dialogText4.gameObject.SetActive(false);
            dialogText5.gameObject.SetActive(false);
            dialogImage.gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonOk").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonOkBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonYes").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonNo").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonYesBase").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonNoBase").gameObject.SetActive(true);
        }
        else if (mode == 4)
        {
            // The reward animation is off after the shared resets, and a box reward dialog (mode 7)
            // may have left the reward lines off, or its fourth line on.
            rewardAnimator.enabled = true;
            rewardLine1.gameObject.SetActive(true);
            rewardLine2.gameObject.SetActive(true);
            rewardLine3.gameObject.SetActive(true);
            rewardLine4.gameObject.SetActive(false);
            dialogText.gameObject.SetActive(false);
            dialogText2.gameObject.SetActive(false);
            dialogText3.gameObject.SetActive(true);
            dialogText4.gameObject.SetActive(false);
            dialogText5.gameObject.SetActive(false);
            dialogImage.gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonOk").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonOkBase").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonYes").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNo").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonYesBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNoBase").gameObject.SetActive(false);
        }
        else if (mode == 5)
        {
            dialogText.gameObject.SetActive(false);
            dialogText2.gameObject.SetActive(false);
            dialogText3.gameObject.SetActive(false);
            dialogText4.gameObject.SetActive(true);
            dialogText5.gameObject.SetActive(false);
            dialogImage.gameObject.SetActive(false);
            dialogFooterImage1.gameObject.SetActive(false);
            dialogFooterImage2.gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonOk").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonOkBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonYes").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNo").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonYesBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNoBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonClose").gameObject.SetActive(true);
        }
        else if (mode == 6)
        {
            dialogText.gameObject.SetActive(false);
            dialogText2.gameObject.SetActive(false);
            dialogText3.gameObject.SetActive(false);
            dialogText4.gameObject.SetActive(false);
            dialogText5.gameObject.SetActive(true);
            dialogImage.gameObject.SetActive(false);
            dialogFooterImage1.gameObject.SetActive(false);
            dialogFooterImage2.gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonOk").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonOkBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonYes").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNo").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonYesBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNoBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonClose").gameObject.SetActive(true);
        }
        else if (mode == 7)
        {
            dialogText.gameObject.SetActive(false);
            dialogText2.gameObject.SetActive(false);
            dialogText3.gameObject.SetActive(true);
            dialogText4.gameObject.SetActive(false);
            dialogText5.gameObject.SetActive(false);
            dialogImage.gameObject.SetActive(true);
            dialogImage2.gameObject.SetActive(true);
            dialogImage3.gameObject.SetActive(true);
            dialogImage4.gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonOk").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonOkBase").gameObject.SetActive(true);
            tr.FindChild("DialogBg/ButtonYes").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNo").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonYesBase").gameObject.SetActive(false);
            tr.FindChild("DialogBg/ButtonNoBase").gameObject.SetActive(false);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Unity still calls Update while Time.timeScale is 0, so the ad countdown keeps changing
        // on a paused dialog. Update does not run while the GameObject is inactive.
        if (dialogAdRefreshCallback != null)
        {
            dialogAdRefreshCallback();
        }
    }

    /// <summary>
    /// Called on every SetMode, so labels follow the current language each time a dialog opens.
    /// Both Yes buttons use the "common_ok" key rather than a separate yes key.
    /// </summary>
    public void InitBaseText()
    {
        LocalizationManager.SetUITextContent(
            tr.FindChild("DialogBg/ButtonOk/Text").GetComponent<Text>(), "common_ok");
        LocalizationManager.SetUITextContent(
            tr.FindChild("DialogBg/ButtonOkBase/Text").GetComponent<Text>(), "common_ok");
        LocalizationManager.SetUITextContent(
            tr.FindChild("DialogBg/ButtonYes/Text").GetComponent<Text>(), "common_ok");
        LocalizationManager.SetUITextContent(
            tr.FindChild("DialogBg/ButtonNo/Text").GetComponent<Text>(), "common_no");
        LocalizationManager.SetUITextContent(
            tr.FindChild("DialogBg/ButtonYesBase/Text").GetComponent<Text>(), "common_ok");
        LocalizationManager.SetUITextContent(
            tr.FindChild("DialogBg/ButtonNoBase/Text").GetComponent<Text>(), "common_no");

        // For this one font the button texts get tighter line spacing. Nothing restores the
        // spacing when another font is active.
        if (LocalizationManager.GetFontName() == "GALACTIC VANGUARDIAN NCV")
        {
            tr.FindChild("DialogBg/ButtonOk/Text").GetComponent<Text>().lineSpacing = 0.6f;
            tr.FindChild("DialogBg/ButtonOkBase/Text").GetComponent<Text>().lineSpacing = 0.6f;
            tr.FindChild("DialogBg/ButtonYes/Text").GetComponent<Text>().lineSpacing = 0.6f;
            tr.FindChild("DialogBg/ButtonNo/Text").GetComponent<Text>().lineSpacing = 0.6f;
            tr.FindChild("DialogBg/ButtonYesBase/Text").GetComponent<Text>().lineSpacing = 0.6f;
            tr.FindChild("DialogBg/ButtonNoBase/Text").GetComponent<Text>().lineSpacing = 0.6f;
        }
    }

    /// <summary>
    /// The endlessButtonActive argument is not read. Passing null gives a dialog whose OK button
    /// just closes it.
    /// </summary>
    public void ShowDialog(DialogCloseDelegate showResultFinished, bool endlessButtonActive = false)
    {
        ActivePanel();
        SetMode(1);
        Time.timeScale = 0;
        PanelFading.Instance.SetAlpha(0);
        animator.SetTrigger("TriggerShow");
        dialogCallBack = showResultFinished;
        // A normalized position of 1 scrolls the content to the top, so a long text left scrolled
        // by an earlier dialog starts from its beginning.
        scrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Pressing No or hiding through HideDialog both run onNo, because onNo is stored both as the
    /// No delegate and as the OK delegate.
    /// </summary>
    public void ShowDialog(DialogCloseDelegate onYes, DialogCloseDelegate onNo, bool endlessButtonActive = false)
    {
        ActivePanel();
        SetMode(3);
        Time.timeScale = 0;
        PanelFading.Instance.SetAlpha(0);
        animator.SetTrigger("TriggerShow");
        scrollRect.verticalNormalizedPosition = 1;
        dialogYesCallBack = onYes;
        dialogNoCallBack = onNo;
        dialogCallBack = onNo;
    }

    /// <summary>
    /// Unlike most variants this one does not pause the game. ActivePanel must come first, because
    /// Unity cannot start a coroutine on an inactive GameObject and RewardPanelCoroutine is started
    /// below.
    /// </summary>
    public void ShowRewardDialog(DialogCloseDelegate onGetReward, Sprite rewardIcon, int rewardNum, string itemGot, string rewardName)
    {
        ActivePanel();
        SetMode(4);
        SetDialogTitle("消息");
        PanelFading.Instance.SetAlpha(0);

        // Trigger_End is set only when layer 0 of the reward animator is currently in the
        // rewardMove state, as left by an earlier reward.
        if (rewardAnimator.GetCurrentAnimatorStateInfo(0).IsName("rewardMove"))
        {
            rewardAnimator.SetTrigger("Trigger_End");
        }
        animator.SetTrigger("TriggerShow");
        rewardLine1.text = rewardName;
        dialogImage.sprite = rewardIcon;
        rewardLine2.text = rewardNum.ToString();
        // The amount text stays hidden and the OK button stays disabled until RewardPanelCoroutine
        // finishes. Starting the coroutine before disabling the button is harmless, because the
        // coroutine yields at once on its first wait.
        rewardLine2.enabled = false;
        rewardLine3.text = itemGot;
        dialogCallBack = onGetReward;
        scrollRect.verticalNormalizedPosition = 1;
        StartCoroutine(RewardPanelCoroutine());
        tr.FindChild("DialogBg/ButtonOk").GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Each icon fills one of four slots, paired with rewardNum at the same index. rewardIcon may
    /// hold at most four entries and rewardNum at least as many, or the indexing throws. This
    /// variant does not pause the game.
    /// </summary>
    public void ShowTiantiBoxRewardDialog(DialogCloseDelegate onGetReward, List<Sprite> rewardIcon, List<int> rewardNum)
    {
        ActivePanel();
        SetMode(7);
        SetDialogTitle("奖品");
        PanelFading.Instance.SetAlpha(0);

       
        animator.SetTrigger("TriggerShow");

        Text[] lines = new Text[4] {rewardLine1, rewardLine2, rewardLine3, rewardLine4};
        Image[] images = new Image[4] {dialogImage, dialogImage2, dialogImage3, dialogImage4};
        // All four slots are hidden first, so slots beyond rewardIcon.Count stay hidden even
        // though SetMode(7) just turned the images on.
        for (int i = 0; i < 4; ++i)
        {
            lines[i].gameObject.SetActive(false);
            images[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < rewardIcon.Count; ++i)
        {
            lines[i].gameObject.SetActive(true);
            images[i].gameObject.SetActive(true);
            // Amounts are shown as "X " plus the number, for example 5 becomes "X 5".
            lines[i].text = "X " + rewardNum[i].ToString();
            images[i].sprite = rewardIcon[i];

        }

        // The block shifts up 25 units per reward so the used slots stay centred. Four rewards
        // give y = 0, two give 25·2 − 100 = −50, and one gives −75.
        rewardAnimator.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,
            25 * rewardIcon.Count - 100);
        dialogCallBack = onGetReward;
        scrollRect.verticalNormalizedPosition = 1;
        
    }

    /// <summary>
    /// The waits run in real time, so a timeScale of 0 left by an earlier dialog does not stall
    /// this coroutine, and the OK button is enabled after about 1 second.
    /// </summary>
    IEnumerator RewardPanelCoroutine()
    {
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));
        rewardAnimator.SetTrigger("Trigger_Start");
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));
        rewardLine2.enabled = true;
        tr.FindChild("DialogBg/ButtonOk").GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// SetActive(true) is required before the show trigger and any coroutine, because the whole
    /// dialog is disabled while hidden.
    /// </summary>
    public void ActivePanel()
    {
        gameObject.SetActive(true);
    }

    public void DeactivePanel()
    {
        print("DeactivePanel");
        gameObject.SetActive(false);
    }

    /// <summary>
    /// None of these handlers runs a delegate itself. Each records its choice and starts the hide
    /// animation, and the stored delegate runs only when DialogCloseCallBack is called.
    /// </summary>
    public void HideDialog()
    {
        clickedButton = ClickedButton.OK;
        animator.SetTrigger("TriggerHide");
    }

    public void YesDialog()
    {
        clickedButton = ClickedButton.Yes;
        animator.SetTrigger("TriggerHide");
    }

    public void NoDialog()
    {
        clickedButton = ClickedButton.No;
        animator.SetTrigger("TriggerHide");
    }

    public void GotoShop()
    {
        clickedButton = ClickedButton.Shop;
        animator.SetTrigger("TriggerHide");
    }

    public void ViewAd()
    {
        clickedButton = ClickedButton.Ad;
        animator.SetTrigger("TriggerHide");
    }

    public void SetDialogTitle(string text)
    {
        title.text = text;
    }

    /// <summary>
    /// Turns the two-character sequence backslash-n into a real line break, so text such as "a\nb"
    /// typed as plain characters in localization data shows as two lines. A null text throws at
    /// Replace.
    /// </summary>
    public void SetContent(string text)
    {
        text = text.Replace("\\n", "\n");
        content.text = text;
    }

    public void DialogCloseCallBack()
    {
        // While any active EndlessPopUpMenu exists, the game stays paused after the dialog closes.
        // Unity's bool conversion treats a missing or destroyed object as false.
        var enmu = GameObject.FindObjectOfType<EndlessPopUpMenu>();
        if (!enmu) {
            Time.timeScale = 1;
        }

        // Deactivation happens before the delegate runs, so a delegate that opens another dialog
        // reactivates the same panel and is not hidden by this call.
        DeactivePanel();
        // Cleared before the callbacks run, so a callback that opens a new shop-and-ad dialog
        // keeps its refresh delegate and its ad timer goes on updating.
        dialogAdRefreshCallback = null;

        // Only the delegate of the recorded button runs, and a null delegate is skipped, so that
        // button then only closes the dialog.
        switch (clickedButton)
        {
            case ClickedButton.Yes:
                if (dialogYesCallBack != null)
                {
                    dialogYesCallBack();
                }
 
                break;

            case ClickedButton.OK:
                if (dialogCallBack != null)
                {
                    dialogCallBack();
                }
                break;

            case ClickedButton.No:
                if (dialogNoCallBack != null)
                {
                    dialogNoCallBack();
                }
     
                break;
            case ClickedButton.Ad:
                if (dialogAdCallBack != null)
                {
                    dialogAdCallBack();
                }
                break;
            case ClickedButton.Shop:
                if (dialogShopCallBack != null)
                {
                    dialogShopCallBack();
                }
                break;
        }
    }

    /// <summary>
    /// SetMode(1) runs here and again inside ShowDialog. That is harmless because SetMode leaves
    /// title and content alone, so the text set here survives. The null callback means OK just
    /// closes.
    /// </summary>
    public void ShowSimpleDialog(string title, string content)
    {
        Time.timeScale = 0;
        SetMode(1);
        SetDialogTitle(title);
        SetContent(content);
        ShowDialog(null);
    }

    /// <summary>
    /// Always titled with the localized error title; msg fills the panel's first line. All four
    /// delegates are optional. Storing adRefreshCallback starts the per-frame refresh through
    /// Update until the dialog closes.
    /// </summary>
    public void ShowDialogWithShopAndAdOptions(string msg, DialogCloseDelegate callBack = null, DialogCloseDelegate shopCallBack = null, DialogCloseDelegate adCallBack = null, DialogAdRefreshDelegate adRefreshCallback = null)
    {
        ActivePanel();
        Time.timeScale = 0;
        SetMode(5);
        PanelFading.Instance.SetAlpha(0);
        SetDialogTitle(LocalizationManager.dictionary["error_title"]);
        dialogText4.FindChild("ShopDesc").GetComponent<Text>().text = LocalizationManager.dictionary["common_dialog_gotoshop"];
        dialogText4.FindChild("AdDesc").GetComponent<Text>().text = LocalizationManager.dictionary["common_dialog_view_ad"];
        dialogText4.FindChild("Line1").GetComponent<Text>().text = msg;
        animator.SetTrigger("TriggerShow");
        dialogCallBack = callBack;
        dialogShopCallBack = shopCallBack;
        dialogAdCallBack = adCallBack;
        dialogAdRefreshCallback = adRefreshCallback;
        scrollRect.verticalNormalizedPosition = 1;
    }

    public void ShowNoEnoughCoinDialog(DialogCloseDelegate callBack = null, DialogCloseDelegate shopCallBack = null, DialogCloseDelegate adCallBack = null)
    {
        // Falls back to the shop-only dialog when coin ads are switched off in Config or no ad can
        // be shown right now. In that case no ad button or countdown appears.
        var adsAviable = PeldaraSDKHelper.CouldShowAd();
        if (!Config.Instance.IsAdOn("coin") || !adsAviable)
        {
            ShowDialogWithShopOption(LocalizationManager.dictionary["error_3"], string.Empty, callBack, shopCallBack);
            return;
        }
        // Cached before the dialog opens, because the refresh delegate below reads these fields on
        // every frame.
        adButton = dialogText4.FindChild("AdBtn").gameObject;
        adDesc = dialogText4.FindChild("AdDesc");
        
        // Missing shop and ad delegates get defaults, so both choices in this dialog always do
        // something.
        if (shopCallBack == null)
        {
            shopCallBack = () =>
            {
                CoinShop.instance.ShowShopMenu(3);
            };
        }
        if (adCallBack == null)
        {
            adCallBack = () =>
            {
                HomeAdScript.instance.GetFreeCoinAds();
            };
        }
        ShowDialogWithShopAndAdOptions(LocalizationManager.dictionary["error_3"], callBack, shopCallBack, adCallBack, () =>
        {
            // Remaining wait equals the last free-coin ad time plus the configured interval, minus
            // now. For example, with a last ad at 1000, an interval of 300 and now at 1200, 100
            // seconds remain: the button is disabled and its label shows the formatted 100
            // seconds. At 1400 the result is −100, which is clamped to 0, the button is enabled
            // and the label reads the localized view-ad text.
            var curTime = Common.GetCurrentTime();
            var nextAdTimestamp = Game.instance.playerData.freeCoinAdsGotTimestamp + Config.Instance.GetAdIntervalSeconds("coin");
            var remainSec = nextAdTimestamp - curTime;
            var adBtn = adButton.GetComponent<UnityEngine.UI.Button>();
            if (remainSec <= 0)
            {
                adBtn.interactable = true;
                remainSec = 0;
            }
            else
            {
                adBtn.interactable = false;
            }
            string desc = remainSec > 0 ? Common.FormatSecToTime(remainSec) : LocalizationManager.dictionary["common_dialog_view_ad"];
            adDesc.GetComponent<Text>().text = desc;
        });
    }

    /// <summary>
    /// Unlike the coin dialog, this one checks only the Config switch for stamina ads, not whether
    /// an ad is currently available. It also supplies no default shop or ad delegate, so a null one
    /// leaves that choice only closing the dialog.
    /// </summary>
    public void ShowNoEnoughStaminaDialog(DialogCloseDelegate callBack = null, DialogCloseDelegate shopCallBack = null, DialogCloseDelegate adCallBack = null)
    {
        if (!Config.Instance.IsAdOn("stamina"))
        {
            ShowDialogWithShopOption(LocalizationManager.dictionary["error_8"], string.Empty, callBack, shopCallBack);
            return;
        }
        adButton = dialogText4.FindChild("AdBtn").gameObject;
        adDesc = dialogText4.FindChild("AdDesc");

        ShowDialogWithShopAndAdOptions(LocalizationManager.dictionary["error_8"], callBack, shopCallBack, adCallBack, () =>
        {
            var curTime = Common.GetCurrentTime();
            // Same countdown as the coin dialog, but it reads the stamina timestamp and the
            // stamina interval.
            var nextAdTimestamp = Game.instance.playerData.freeStaminaAdsGotTimestamp + Config.Instance.GetAdIntervalSeconds("stamina");
            var remainSec = nextAdTimestamp - curTime;
            if (remainSec <= 0)
            {
                adButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
                remainSec = 0;
            }
            else
            {
                adButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
            string desc = remainSec > 0 ? Common.FormatSecToTime(remainSec) : LocalizationManager.dictionary["common_dialog_view_ad"];
            adDesc.GetComponent<Text>().text = desc;
        });
    }

    /// <summary>
    /// msgLine2 may be empty, as in the coin and stamina fallbacks. Only the OK and shop delegates
    /// are stored; an ad delegate left from an earlier dialog is not cleared, and mode 6 has no ad
    /// choice.
    /// </summary>
    public void ShowDialogWithShopOption(string msgLine1, string msgLine2, DialogCloseDelegate callBack = null, DialogCloseDelegate shopCallBack = null)
    {
        ActivePanel();
        Time.timeScale = 0;
        SetMode(6);
        PanelFading.Instance.SetAlpha(0);
        SetDialogTitle(LocalizationManager.dictionary["error_title"]);
        dialogText5.FindChild("ShopDesc").GetComponent<Text>().text = LocalizationManager.dictionary["common_dialog_gotoshop"];
        dialogText5.FindChild("Line1").GetComponent<Text>().text = msgLine1;
        dialogText5.FindChild("Line2").GetComponent<Text>().text = msgLine2;
        animator.SetTrigger("TriggerShow");
        dialogCallBack = callBack;
        dialogShopCallBack = shopCallBack;
        scrollRect.verticalNormalizedPosition = 1;
    }

    public void ShowNoEnoughFragmentDialog(DialogCloseDelegate callBack = null, DialogCloseDelegate shopCallBack = null)
    {
        // The dialog is opened first, and then any tutorial currently showing is hidden, so the
        // tutorial does not remain over the dialog.
        ShowDialogWithShopOption(LocalizationManager.dictionary["error_10"], LocalizationManager.dictionary["error_16"], callBack, shopCallBack);
        if (TutorialManager.Instance.IsShowingTutorial)
        {
            TutorialManager.Instance.Hide();
        }
    }

    /// <summary>
    /// The line parameters hide the fields of the same names, so the fields are reached through
    /// this.
    /// </summary>
    public void ShowThreeLineDialog(DialogCloseDelegate showResultFinished, string title, string line1, string line2, string line3)
    {
        ActivePanel();
        Time.timeScale = 0;
        SetMode(2);
        PanelFading.Instance.SetAlpha(0);
        SetDialogTitle(title);
        this.line1.text = line1;
        this.line2.text = line2;
        this.line3.text = line3;
        animator.SetTrigger("TriggerShow");
        dialogCallBack = showResultFinished;
        scrollRect.verticalNormalizedPosition = 1;
    }
}
