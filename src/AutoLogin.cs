using UnityEngine;
using System.Collections;

public class AutoLogin : MonoBehaviour {
    // Use this for initialization
	void Start () {
        StartCoroutine(DelayLogin());
	}

    IEnumerator DelayLogin() {
        // Waits half a second after Start before calling OnLogin.
        yield return new WaitForSeconds(.5f);
        PeldaraSDKHelper.OnLogin();
    }
	
	// Update is called once per frame
	void Update () {
	}
}
