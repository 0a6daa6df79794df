using UnityEngine;

/// <summary>
/// Bullet that also poisons and slows the player on hit.
/// </summary>
public class EnemyBullet03 : EnemyBulletBase
{
	public static float BULLET_Y_OFFSET = 3f;

	// Use this for initialization
	void Start ()
    {
		OnStart();
	}

	protected override void OnStart()
    {
        base.OnStart();
    }
	
	// Update is called once per frame
	protected override void Update()
    {
        base.Update();
	}

	protected override void HitPlayer()
	{
		base.HitPlayer();
		PlayerCtrl.Instance.ApplyPoisonBuff(parentEnemy.GetPoisonSlowTime(), parentEnemy.GetPoisonSlowScale());
	}
}
