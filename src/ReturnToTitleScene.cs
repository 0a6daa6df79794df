using UnityEngine;

public class ReturnToTitleScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Debug.Log ("ReturnToTitleScene");
		// Loads the title scene as soon as this object starts.
		Application.LoadLevel ("TitleScene");
	}
}
