/*
 * Logging out returns to the title scene, then notifies the SDK helper.
 */
using UnityEngine;

public class LogoutButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    public void Logout()
    {
		SceneManager.Instance.ChangeScene ("TitleScene");
        PeldaraSDKHelper.OnLoginout();
    }
}
