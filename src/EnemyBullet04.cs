/*
 * A homing bullet that each frame steers toward the tracked object's position at height 6. It
 * moves at its parent's bullet speed, and the stage list drops it and the pool takes it back once
 * its life ends or it passes the out-of-bounds z.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyBullet04 : EnemyBulletBase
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

    public override void SetParentEnemy(EnemyBase parent)
    {
        base.SetParentEnemy(parent);
        speed = parentEnemy.bulletSpeed;
    }

    // Update is called once per frame
    protected override void Update() 
    {
		if ( life > 0 )life -= Time.deltaTime;
		if ( life <= 0) {
			StageManager.Instance.bulletList.Remove(gameObject);
			ObjectPoolExtensions.Recycle(this.gameObject);
			return;
		}

		if (trackObject != null) {
			Vector3 vc = trackObject.transform.position;
			vc.y = 6f;
			_velocity = vc - tr.position;
		}

		_velocity = _velocity.normalized * speed * speedScale;
		
		if( _velocity.y < 0){
			// The downward part is multiplied by 5 after normalising, so the bullet descends
			// faster than speed.
			_velocity.y *= 5;
		}
		// The bullet moves at a quarter of its speed while the player is fevering.
		tr.position += velocity * Time.deltaTime * speedScale * (PlayerCtrl.Instance.IsFevering()?.25f:1);
		
		if (tr.position.z <= MainGameCtrl.instance.transOutOfBoundPos.position.z) {
			StageManager.Instance.bulletList.Remove(gameObject);
			ObjectPoolExtensions.Recycle(this.gameObject);
			return;
		}
        TestHitPlayer();
    }
}
