/*
 * Exposes one method per Animator trigger so other code can drive the ball upgrade states. The
 * Animator is cached in Start, so these methods need Start to have run.
 */
using UnityEngine;

public class BallUpgradeAnimationControl : MonoBehaviour {

	private Animator animator;
	
	void Start () {
		animator = GetComponent<Animator>();
	}

	public void Upgrade()
	{
		animator.SetTrigger("Trigger_Ball_Upgrade");
	}

	public void UpgradeFinished()
	{
		animator.SetTrigger("Trigger_Ball_Stay");
	}

	public void NewBallComeOut()
	{
		animator.SetTrigger("Trigger_NewBall");
	}

	public void LevelUp()
	{
		animator.SetTrigger("Trigger_LevelUp");
	}

	public void UpgradeNoLevelUp()
	{
		animator.SetTrigger("Trigger_UpgradeEnd");
	}
}
