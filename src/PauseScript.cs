/*
 * Controls a pause overlay: a 3-2-1 countdown label coloured per step, an Unpause that restores
 * time and the pause buttons, and an exit confirmation panel on the parent. The panel is found and
 * localised in Start, so Start must run before the exit handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseScript : MonoBehaviour
{

    private Text txt;
    private Transform panelExitConfirm;
    // Use this for initialization
    void Start()
    {
        txt = this.transform.FindChild("Black/CountDown").GetComponent<Text>();
        // The exit panel is a sibling under the same parent and is hidden at start.
        panelExitConfirm = transform.parent.FindChild("Panel_exit_confirm");

        if (panelExitConfirm != null)
        {
            panelExitConfirm.gameObject.SetActive(false);
            panelExitConfirm.FindChild("Desc").GetComponent<Text>().text = LocalizationManager.dictionary["exit_confirm"];
        }
    }

    public Color[] countDownColor = new Color[3];

    /// <summary>
    /// Numbers 3, 2 and 1 take countDownColor entries 0, 1 and 2; any other number keeps the
    /// current colour but still shows as text.
    /// </summary>
    public void SetCountDown(int num)
    {
        switch (num)
        {
            case 3:
                txt.color = countDownColor[0];
                break;
            case 2:
                txt.color = countDownColor[1];
                break;
            case 1:
                txt.color = countDownColor[2];
                break;
        }
        this.transform.FindChild("Black/CountDown").GetComponent<Text>().text = ""+num;
    }

    /// <summary>
    /// Restores the time scale to 1, re-enables the restart button, shows the pause button, hides
    /// the restart group and then hides this overlay.
    /// </summary>
    public void Unpause() {
        Time.timeScale = 1f;
        transform.parent.FindChild("Pause/Restart/button").GetComponent<Button>().interactable = true;
        transform.parent.FindChild("Pause/Pause").gameObject.SetActive(true);
        transform.parent.FindChild("Pause/Restart").gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    public void OnExitPressed()
    {
        EventLog.Save(EventLog.EventType.ButtonClick, EventLog.ButtonClick.InGamePauseRetire.ToString());
        panelExitConfirm.gameObject.SetActive(true);
        panelExitConfirm.GetComponent<Animator>().SetTrigger("TriggerShow");
    }

    public void OnExitCanceled()
    {
        // Only triggers the hide animation; the panel object stays active.
        panelExitConfirm.GetComponent<Animator>().SetTrigger("TriggerHide");
    }
}
