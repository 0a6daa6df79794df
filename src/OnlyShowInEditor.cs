/*
 * Destroys its whole GameObject as soon as this component wakes.
 */
using UnityEngine;

public class OnlyShowInEditor : MonoBehaviour {

	void Awake () {
        Destroy(this.gameObject);
	}
}
