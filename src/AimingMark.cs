/*
 * Shows a lock-on mark on the screen canvas: LockOn with a ball stores it as target, which
 * IsVacent tests and Unlock clears, each firing an animator trigger.
 */
using UnityEngine;
using System.Collections;

public class AimingMark : MonoBehaviour {
	// MonoBehaviour
	[HideInInspector]
	public Transform tr;
	private Animator animator;
	private Canvas canvas;

	// BallCtrl
	private BallCtrl target;

	private void Awake () {
		tr = transform;
		animator = GetComponent<Animator>();
		canvas = GameObject.Find("ScreenUI_Canvas").GetComponent<Canvas>();
	}

	void Update () {
	}

	public void AimAt (Vector2 screenPos){
		LockOn();
		// The offset from screen centre is divided by the canvas scale: on 1920x1080 at scale 2,
		// point (1160, 540) gives (100, 0). Each call starts its own one-second unlock.
		Vector3 screenCenter = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		Vector3 uiPos = (Vector3)screenPos - screenCenter;
		uiPos.z = 0;
		uiPos /= canvas.scaleFactor;
		tr.localPosition = uiPos;
		StartCoroutine(UnlockCoroutine());
	}

	private IEnumerator UnlockCoroutine () {
		yield return new WaitForSeconds(1f);
		Unlock();
	}

	public bool IsVacent () {
		return (target == null);
	}

	public void LockOn (BallCtrl ball = null) {
		if (ball) {
			target = ball;
		}
		animator.SetTrigger("Trigger_LockOn");
	}

	public void Unlock () {
		target = null;
		animator.SetTrigger("Trigger_Unlock");
	}
}
