using UnityEngine;

/// <summary>
/// Enemy bullet whose speed comes from the owning enemy.
/// </summary>
public class EnemyBullet01 : EnemyBulletBase
{
	public static float BULLET_Y_OFFSET = 3f;

	// Use this for initialization
	void Start ()
    {
        OnStart();
	}

	public override void SetParentEnemy(EnemyBase parent)
	{
		base.SetParentEnemy (parent);
		speed = parentEnemy.bulletSpeed;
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
}
