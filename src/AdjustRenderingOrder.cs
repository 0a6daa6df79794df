using UnityEngine;

/// <summary>
/// Draws this renderer at sorting order -2, behind order-0 renderers in its layer.
/// </summary>
public class AdjustRenderingOrder : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Renderer renderer = GetComponent<Renderer>();
		renderer.sortingOrder = -2;
	}
	
}
