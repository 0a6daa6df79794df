using UnityEngine;

public class AuraVFX : MonoBehaviour {
	private float currentAlpha;
	private SpriteRenderer sprite;
	private Color spriteColor;
	// Use this for initialization
	void Start () {
		sprite = GetComponent<SpriteRenderer>();
		spriteColor = sprite.color;
	}
	
	// Update is called once per frame
	void Update () {
		currentAlpha = Mathf.Sin(Time.time * 8f);
		spriteColor = sprite.color;
		// The sine in [-1,1] gives alpha 0.1375–0.2625, pulsing about 1.27 times per second.
		spriteColor.a = (currentAlpha / 16f) + 0.2f;
		sprite.color = spriteColor;
	}
}
