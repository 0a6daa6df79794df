/*
 * A missile bullet that stays idle while parented under an animated object, because Update skips
 * the base logic until scriptActive is set. Takeover binds it to the EnemyBase four levels up,
 * registers it with the stage, queues a fall and then a hold, detaches it from the hierarchy and
 * makes the player the track target.
 */
using UnityEngine;

public class EnemyBullet02 : EnemyBulletBase
{
	public static float BULLET_Y_OFFSET = 3f;

	public float speed_1 = 15f;
	public float speed_2 = 2f;
	public float endtime_1;
	public float endtime_2 = 0.5f;
	public float endtime_3 = 3f;
	public float speed_3;

	public bool scriptActive = false;
	
	// Use this for initialization
	void Start ()
    {
        OnStart();
	}

    protected override void OnStart()
    {
        tr = transform;
		AudioManager.Instance.PlaySfx ("fx_bullet", -1f, 1f);
    }
	
	
	// Update is called once per frame
	protected override void Update()
    {
		if (scriptActive) {
			base.Update ();	
		}
	}

	public void Takeover()
	{
		parentEnemy = transform.parent.parent.parent.parent.GetComponent<EnemyBase> ();
		speed = parentEnemy.bulletSpeed;
		StageManager.Instance.bulletList.Add(gameObject);

		//ミサイルの動きを追加
		speed = 30;

		float offsetX = 0;
		// Falls to height 6 in endtime_2 seconds: from y = 16 with 0.5 seconds, 20 units per
		// second downward.
		float fallSpeed = (transform.position.y - 6) / endtime_2;
		float offsetZ = 0;

		bulletTrack.Enqueue( new BulletTrack( endtime_2, new Vector3(offsetX, -fallSpeed, -offsetZ) ) );
		bulletTrack.Enqueue( new BulletTrack( endtime_3, new Vector3(0, 0, 0) ));

		tr = transform;
		bulletTr = transform.GetChild (0);

		attack = parentEnemy.getAttack ();
		scriptActive = true;

		transform.SetParent (null, true);

		trackObject = PlayerCtrl.Instance.gameObject;

	}
}
