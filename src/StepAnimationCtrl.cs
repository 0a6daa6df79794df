/*
 * Runs a tap-driven cutscene in steps. Animator triggers and iTween slides play each step. When a
 * step finishes, a callback sets _state to a READY value and shows the touches hint; the callback
 * can be an iTween oncomplete, a coroutine or a public method such as FadeInEnd. Update then waits
 * for a tap, carries out the step that state names, sets _state back to IDLE and hides the hint,
 * so one tap can't run a step twice. The last tap stops the music and loads StageSelectScene with
 * the HOME tag set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StepAnimationCtrl : MonoBehaviour
{
    /// <summary>
    /// Only some states react to a tap in Update. IDLE, READY_TO_SHOW_BACK_CAT_DIALOG,
    /// READY_TO_SHOW_WHITE_CAT_DIALOG and SHOWING_CAT_DIALOG_INSTEP3 have no case, and
    /// READY_TO_SHOW_CAT_DIALOG_INSTEP3 waits without changing.
    /// </summary>
    enum CutState
    {
        IDLE = 0,
        READY_TO_CHANGE_BACK_CAT,
        READY_TO_SHOW_BACK_CAT_DIALOG,
        READY_TO_SHOW_WHITE_CAT_DIALOG,
        READY_TO_GO_STEP_2,
        READY_TO_START_WAVE_ANIM,
        READY_TO_GO_STEP_3,
        READY_TO_SHOW_CAT_DIALOG_INSTEP3,
        SHOWING_CAT_DIALOG_INSTEP3,
        READY_TO_GO_STEP_4,
        READY_TO_ZOOMOUT,
        READY_TO_CHANGESCENE,
    }


    private CutState _state = CutState.IDLE;

    public Animator mainAnimator;
    public Animator catAnimator;

    public Image imgBlackCat1;
    public Image imgBlackCat2;
    public Image imgCatInStep3;
    public Image imgBlackCatDialogInStep3;
    public Image imgWhiteCatDialogInStep3;


    /// <summary>
    /// Duration in seconds of each screen slide.
    /// </summary>
    private float _lastingTime = 0.3F;
    /// <summary>
    /// Extra vertical distance for the step-3 slide, set in Start from the screen's aspect ratio.
    /// </summary>
    private float offsetY;
    private Transform touches;
    // Use this for initialization
    void Start()
    {
        AudioManager.Instance.PreloadBgm("bgm_comic_lite");
        AudioManager.Instance.PlayBgm("bgm_comic_lite", true, -1, 0f, true);

        mainAnimator.SetTrigger("bgFadeIn");
        catAnimator.SetBool("animWhiteCat", true);

        float imageScale = 640 / 1136F;
        float realScale = (float)Screen.width / (float)Screen.height;
        // Compares the screen's width/height with 640/1136: a 640x1136 screen gives 0, and a
        // 768x1024 one gives (0.75 - 0.563) * 1136, about 212.
        offsetY = (realScale - imageScale) * 1136;

        // Tap hint object; OnZoomOut expects at least five children under it.
        touches = transform.FindChild("touches");
    }
  

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            switch (_state)
            {
                case CutState.READY_TO_CHANGE_BACK_CAT:
                    mainAnimator.SetTrigger("fireOn");
                    // Swaps the first black cat image for the second by freezing its Animator,
                    // hiding its first two children and showing imgBlackCat2.
                    imgBlackCat1.GetComponent<Animator>().enabled = false;
                    imgBlackCat1.transform.GetChild(0).gameObject.SetActive(false);
                    imgBlackCat1.transform.GetChild(1).gameObject.SetActive(false);
                    imgBlackCat2.gameObject.SetActive(true);
                    _state = CutState.IDLE;
                    touches.gameObject.SetActive(false);
                    break;
                case CutState.READY_TO_GO_STEP_2:
                    MoveToStep2();
                    _state = CutState.IDLE;
                    touches.gameObject.SetActive(false);
                    break;
                case CutState.READY_TO_START_WAVE_ANIM:
                    mainAnimator.SetTrigger("startWaveAnim");
                    _state = CutState.IDLE;
                    touches.gameObject.SetActive(false);
                    break;
                case CutState.READY_TO_GO_STEP_3:
                    MoveToStep3();
                    _state = CutState.IDLE;
                    touches.gameObject.SetActive(false);
                    break;
                // The tap is ignored here; the state holds until CatDialogAnimationInStep3End
                // moves it on.
                case CutState.READY_TO_SHOW_CAT_DIALOG_INSTEP3:
                    break;
                case CutState.READY_TO_GO_STEP_4:
                    MoveToStep4();
                    _state = CutState.IDLE;
                    touches.gameObject.SetActive(false);
                    break;
                case CutState.READY_TO_ZOOMOUT:
                    // Shrinks this object to half size over one second; iTween then calls
                    // OnZoomOut by name on this object.
                    iTween.ScaleTo(gameObject, iTween.Hash("x", 0.5F, "y", 0.5F, "time", 1F, "easetype", iTween.EaseType.easeInBack, "oncomplete", "OnZoomOut"));
                    mainAnimator.SetTrigger("FinalLoop");
                    _state = CutState.IDLE;
                    touches.gameObject.SetActive(false);
                    break;
                case CutState.READY_TO_CHANGESCENE:
                    AudioManager.Instance.StopBgm();
                    AudioManager.Instance.StopSpecialBgm();
                    Game.instance.stagePlayData.nextTag = FooterScript.CurrentTag.HOME;
                    SceneManager.Instance.ChangeScene("StageSelectScene");
                    _state = CutState.IDLE;
                    touches.gameObject.SetActive(false);
                    break;
            }
        }
    }

    public void FadeInEnd()
    {
        _state = CutState.READY_TO_CHANGE_BACK_CAT;
    }

    //Trigger fire clicked, show black cat animation
    public void FireOnEnd()
    {
        // This state lasts only until DialogComeOut sets IDLE 0.5 seconds later, and a tap during
        // it does nothing.
        _state = CutState.READY_TO_SHOW_BACK_CAT_DIALOG;
        // Needs the child path 1-step/whitecat with at least three children.
        var tr = transform.FindChild("1-step").FindChild("whitecat");
        tr.GetComponent<Animator>().StopPlayback();
        tr.GetChild(1).gameObject.SetActive(true);
        tr.GetChild(2).gameObject.SetActive(false);

        StartCoroutine(DialogComeOut());

    }

    IEnumerator DialogComeOut()
    {
        yield return new WaitForSeconds(0.5f); //black cat animation
        mainAnimator.SetTrigger("blackCatDialogOn");
        catAnimator.SetBool("animWhiteCat", false);
        touches.gameObject.SetActive(false);
        _state = CutState.IDLE;
    }

    public void BlackAnimationEnd()
    {
        
    }

    public void WhiteAnimationEnd()
    {
        _state = CutState.READY_TO_GO_STEP_2;
        touches.gameObject.SetActive(true);
    }

    public void ReadyGotoStep3()
    {
        _state = CutState.READY_TO_GO_STEP_3;
        touches.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fires a mainAnimator trigger after a delay without touching _state.
    /// </summary>
    IEnumerator StartTrigger(string triggerName, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        mainAnimator.SetTrigger(triggerName);
    }

    //고양이가 올라가는게 끝나면, 말풍선이 흔들리는 것이 끝나면
    public void CatMoveUpAnimationEnd()
    {       
        // Shows the hint right away; OnMovedStep3's coroutine also sets this same state one second
        // after the slide.
        _state = CutState.READY_TO_SHOW_CAT_DIALOG_INSTEP3;

        touches.gameObject.SetActive(true); 
    }

    public void CatDialogAnimationInStep3End()
    {
        _state = CutState.READY_TO_GO_STEP_4;
        touches.gameObject.SetActive(true);
    }



    //move to step2 화면 이동
    public void MoveToStep2()
    {
        // Slides left by one screen width from wherever the object is when called, then iTween
        // calls OnMovedStep2.
        iTween.MoveTo(gameObject, iTween.Hash("x", this.transform.position.x - Screen.width, "time", _lastingTime, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "OnMovedStep2"));
    }
    private void OnMovedStep2()
    {
        _state = CutState.READY_TO_START_WAVE_ANIM;
        touches.gameObject.SetActive(true);
    }
    //move to step3
    public void MoveToStep3()
    {
        // Slides right one screen width and up one screen height plus offsetY. The trigger delayed
        // by 0.5 seconds fires after this 0.3-second slide has ended.
        iTween.MoveTo(gameObject, iTween.Hash("x", this.transform.position.x + Screen.width, "y", this.transform.position.y + Screen.height + offsetY, "time", _lastingTime, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "OnMovedStep3"));
        StartCoroutine(StartTrigger("startCatDialogAnim", 0.5F));
    }


    private void OnMovedStep3()
    {
        // Starts a 40-second local drift and shrink of the step-3 cat that keeps running while
        // later steps play.
        iTween.MoveTo(imgCatInStep3.gameObject, iTween.Hash("x", 47f, "y", -619f, "islocal", true, "time", 40.0f));
        iTween.ScaleTo(imgCatInStep3.gameObject, iTween.Hash("x", 0.8f, "y", 0.8f, "islocal", true, "time", 40.0f));
        StartCoroutine(WaitForReadyGotoCatDialogAnimation(1.0f));
    }

    private IEnumerator WaitForReadyGotoCatDialogAnimation(float time)
    {
        yield return new WaitForSeconds(time);
        _state = CutState.READY_TO_SHOW_CAT_DIALOG_INSTEP3;
    }


    //고양이가 날라가기 completed 후
    //move to step4
    public void MoveToStep4()
    {
        // Same left slide as step 2 but with easeInBack, ending in OnMovedStep4.
        iTween.MoveTo(gameObject, iTween.Hash("x", this.transform.position.x - Screen.width, "time", _lastingTime, "easetype", iTween.EaseType.easeInBack, "oncomplete", "OnMovedStep4"));
    }

    private void OnMovedStep4()
    {
        // The zoom-out tap becomes available one second after this trigger, through
        // WaitForZoomOut.
        mainAnimator.SetTrigger("BlackCatRaise");

        //black raise animation

        StartCoroutine(WaitForZoomOut(1.0f));
    }

    IEnumerator WaitForZoomOut(float time)
    {
        yield return new WaitForSeconds(time);
        _state = CutState.READY_TO_ZOOMOUT;
        touches.gameObject.SetActive(true);
    }
    //그러면 줌 아웃 시작
    private void OnZoomOut()
    {
        // Shows the hint for the final tap with only its fifth child visible.
        _state = CutState.READY_TO_CHANGESCENE;
        touches.gameObject.SetActive(true);
        touches.GetChild(0).gameObject.SetActive(false);
        touches.GetChild(1).gameObject.SetActive(false);
        touches.GetChild(2).gameObject.SetActive(false);
        touches.GetChild(3).gameObject.SetActive(false);
        touches.GetChild(4).gameObject.SetActive(true);
    }
}
