// TitleScene: the SDK's auto sign-in, "touch to start" (Label, Tips), the processing overlay and the
// login-failed dialog.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class TitleScene
    {
        /// <summary>
        /// Builds the title canvas: shared basics, a separate AutoLogin object, then the start
        /// prompt, processing overlay and failure dialog on one Canvas.
        /// </summary>
        public static void Build()
        {
            Scenes.AddBasics();
            Kit.Obj("AutoLogin").AddComponent<AutoLogin>();
            Transform canvas = Kit.UI("Canvas").transform;
            canvas.gameObject.AddComponent<Canvas>();

            Kit.Add<TouchToStartLabelController>(canvas, "TouchToStart");
            Kit.Add<Image>(canvas, "TouchToStart/Label");
            Kit.Text(canvas, "TouchToStart/Tips");

            Kit.Add<Image>(canvas, "Panel_process");
            Kit.Text(canvas, "Panel_process/Text");
            Kit.Add<ProcessingPanel>(canvas, "Panel_process");

            // The dialog component is kept so both buttons below can call its TryLoginAgain and
            // LoginLocal methods by name.
            LoginFailedDialog failed = Kit.Add<LoginFailedDialog>(canvas, "LoginFailedDialog");
            // UnscaledTime lets the dialog's animation run even while Time.timeScale is 0.
            Kit.Animator(canvas, "LoginFailedDialog", PersistencePrefab.DialogController(), AnimatorUpdateMode.UnscaledTime);
            Kit.Text(canvas, "LoginFailedDialog/DialogBg/TitleText");
            Kit.Text(canvas, "LoginFailedDialog/DialogBg/ScrollPanel/DialogText");
            Kit.Button(canvas, "LoginFailedDialog/DialogBg/ButtonRetry", failed, "TryLoginAgain");
            Kit.Button(canvas, "LoginFailedDialog/DialogBg/ButtonLocal", failed, "LoginLocal");
        }
    }
}
