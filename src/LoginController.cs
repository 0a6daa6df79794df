/*
 * Handles the title-screen login buttons, of which only the guest path does anything.
 * LoginWithNothing shows a warning dialog, and on confirm it calls LocalLogin on the scene's
 * TouchToStartLabelController. The WaitToPressStart coroutine waits for TitleScene to load and for
 * that controller to exist and accept clicks. While waiting it shows the processing panel, then
 * presses start.
 */
using UnityEngine;
using System.Collections;

public class LoginController : MonoBehaviour {

	public void LoginWithQQ()
	{
	}

	public void LoginWithWeiXin()
	{
	}

	static DialogIndicator.DialogCloseDelegate sharedW;
	static DialogIndicator.DialogCloseDelegate sharedT;

	public void LoginWithNothing()
	{
		DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["info_title"]);

		DialogIndicator.instance.SetContent(LocalizationManager.dictionary["login_warning"]);

		// The first callback runs on confirm. The second is empty, so dismissing leaves the player
		// on the title screen.
		DialogIndicator.instance.ShowDialog(() => {
			TouchToStartLabelController controller = FindObjectOfType<TouchToStartLabelController>();
			controller.LocalLogin();

		}, () => {
		}, false);
	}

	/// <summary>
	/// Waits to press start.
	/// </summary>
	/// <returns>The to press start.</returns>
	IEnumerator WaitToPressStart()
	{
        // Polls once per frame until the title scene is the loaded level.
        while (Application.loadedLevelName.CompareTo("TitleScene") != 0)
        {
            yield return null;
        }

        yield return null;

        while (FindObjectOfType<TouchToStartLabelController>() == null)
        {
			yield return null;
		}

        yield return null;

        TouchToStartLabelController startController = FindObjectOfType<TouchToStartLabelController>();

        // The processing panel stays up only while the controller refuses clicks, and is hidden
        // before pressing.
        if(!startController.CanClick)
        {
            ProcessingPanel.instance.Show();
            while (!startController.CanClick)
            {
                yield return null;
            }
            ProcessingPanel.instance.Hide();
        }

        if (startController)
        {
            startController.OnPressed();
        }
	}
}
