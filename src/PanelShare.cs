/*
 * Hands share requests to the SDK interface as a game-data record and reacts to its success and
 * failure callbacks. Awake installs both callbacks on the shared interface instance. The share
 * methods fill the record with the message, the app link and the screenshot path. The second
 * method also shows a processing indicator, which either callback hides.
 */
using UnityEngine;

public class PanelShare : MonoBehaviour
{

    const string urlApp = "http://android.myapp.com/myapp/detail.htm?apkName=com.tencent.tmgp.dalsara.cubecat";
    Animator panelAnimator;

    void Awake()
    {
        panelAnimator = transform.parent.GetComponent<Animator> ();
        U8SDKInterface.Instance.OnShareSuccess = delegate(string data) {
            Debug.Log("PanelShare Share Success data:"+data);
            ProcessingPanel.instance.Hide();
            // The callback data must parse as an integer. A value of 0 hides the panel and reports
            // success; any other number is handled as a failure.
            if (System.Convert.ToInt32(data)==0) {
                HidePanel();
                DialogIndicator.instance.ShowSimpleDialog (LocalizationManager.dictionary["info_title"], LocalizationManager.dictionary["share_success"]);
            } else {
                OnShareToQQTFailed();
            }
            

        };
        U8SDKInterface.Instance.OnShareFailed = delegate(string data) {
            Debug.Log("PanelShare Share Failed data:"+data);
            ProcessingPanel.instance.Hide();
            OnShareToQQTFailed();
        };


	}

    public void OnShareToQQTFailed() {
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["info_title"]);
            DialogIndicator.instance.SetContent(LocalizationManager.dictionary["share_failed"]);
            // The dialog's confirm action opens a web page, and the cancel action does nothing.
            DialogIndicator.instance.ShowDialog(delegate {Application.OpenURL("http://t.qq.com");} , delegate {}, false);
    }


    public void ShowPanel()
    {
        panelAnimator.SetTrigger ("Trigger_show_share");
    }

    public void HidePanel()
    {
        panelAnimator.SetTrigger ("Trigger_hide_share");
    }

    public void ShareToQQ()
    {

		string message = LocalizationManager.dictionary["activity_share_text_short"];
		string roleID = "Cubecat";

        // The record's fields carry the share data: roleName holds the message, roleLevel the app
        // link and serverName the screenshot path.
        U8ExtraGameData extraData = new U8ExtraGameData();
        extraData.dataType = 101;
        extraData.roleID = roleID;
        extraData.roleName = message;
        extraData.roleLevel = urlApp;
        extraData.serverName = GetScreenshotPath();
        U8SDKInterface.Instance.SubmitGameData(extraData);

        // This method hides the panel at once and shows no processing indicator.
        HidePanel();
    
    }

    public void ShareToTencentT()
    {
        string message = LocalizationManager.dictionary["activity_share_text_short"];
        string roleID = "Cubecat";

		message = message + " http://android.myapp.com/myapp/detail.htm?apkName=com.tencent.tmgp.dalsara.cubecat";

        U8ExtraGameData extraData = new U8ExtraGameData();
        extraData.dataType = 103;
        extraData.roleID = roleID;
        extraData.roleName = message;
        extraData.roleLevel = urlApp;
        extraData.serverName = GetScreenshotPath();

        ProcessingPanel.instance.Show();
        U8SDKInterface.Instance.SubmitGameData(extraData);
    }

    string GetScreenshotPath() 
    {
        // The path lies under persistentDataPath, with the file name taken from the result
        // screen's screenshot constant.
        return Application.persistentDataPath+"/"+EndlessResultUI.SCREENSHOT_NAME;
    }
}
