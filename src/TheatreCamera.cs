using UnityEngine;


/// <summary>
/// Camera behaviour for the theatre; it has no logic yet.
/// </summary>
public class TheatreCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
