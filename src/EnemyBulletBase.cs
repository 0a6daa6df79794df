/*
 * Pooled enemy projectile that each frame moves either along a queue of timed velocities or by
 * homing on a target, then recycles itself when its life runs out, it passes the out-of-bounds z
 * plane, it reaches the player, or its HP drops to zero. OnSpawned resets per-use state and then
 * calls OnStart, which caches the transforms and targets the player. SetParentEnemy copies attack
 * and score from the firing enemy. Damage taken updates fever, the stage hit count and wave log
 * counters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyBulletBase : MonoBehaviour
{
	[HideInInspector] public Transform tr;
	[HideInInspector] public Transform bulletTr;
	public GameObject vfx_hit;
	public bool reflectBall = false;
	protected GameObject trackObject = null;
	private float timeLine = 0f;

	/// <summary>
	/// One scripted segment: velocity applies until timeLine, the seconds since spawn, reaches
	/// trackEndTime.
	/// </summary>
	public class BulletTrack
	{
		public float trackEndTime;
		public Vector3 velocity;

		public BulletTrack(float trackEndTime, Vector3 v)
		{
			this.trackEndTime = trackEndTime;
			this.velocity = v;
		}
	}

	public Queue<BulletTrack> bulletTrack = new Queue<BulletTrack>();
	public int score = 0;
	public bool selfControlOn = false;
	private EnemyBase _parentEnemy = null;
	public string parentName;


	public int HP = 1;
	public float speed = 10f;
	public float speedScale = 1f;
	public float attack = 1f;
	protected Vector3 _velocity = Vector3.zero;

	public Vector3 velocity
	{
		get { return _velocity; }
	}

	public EnemyBase parentEnemy
	{
		get { return _parentEnemy; }
		// Reads enemyName from the new value, so assigning null throws here.
		protected set {
			_parentEnemy = value;
			parentName = _parentEnemy.enemyName;
		}
	}
	public float life = 20f;

	// Use this for initialization
	protected virtual void OnStart()
	{
		tr = transform;
		// The first child is the moving body that AdjustHeightCoroutine offsets locally.
		bulletTr = transform.GetChild(0);
		trackObject = PlayerCtrl.Instance.gameObject;

		AudioManager.Instance.PlaySfx("fx_bullet", -1f);
	}

	protected virtual void OnSpawned(ObjectPool pool)
	{
		life = 20f;
		HP = 1;
		speedScale = 1f;
		timeLine = 0f;
		// A new queue, so segments left from an earlier use of the pooled object do not carry
		// over.
		bulletTrack = new Queue<BulletTrack>();
		OnStart();
	}
	protected virtual void OnRecycled(ObjectPool pool)
	{
	}

	public virtual void SetParentEnemy(EnemyBase parent)
	{
		parentEnemy = parent;
		attack = parentEnemy.getAttack();
		// Post-decrement on the enemy's counter: with scoreBulletNum 2, the first two bullets get
		// bulletScore and the third gets 0.
		score = parentEnemy.scoreBulletNum-- > 0 ? parentEnemy.bulletScore : 0;
		// SpeedScale is copied only when it is zero, leaving a frozen enemy's bullets frozen too.
		if (parentEnemy.SpeedScale == 0f) {
			speedScale = parentEnemy.SpeedScale;
		}
	}
	

	// Update is called once per frame
	protected virtual void Update()
	{
		if (life > 0)
		{
			life -= Time.deltaTime;
		}
		if (life <= 0)
		{
			StageManager.Instance.bulletList.Remove(gameObject);
			gameObject.Recycle();
			return;
		}
		// Scripted segments are followed only while the target is the player; SetTrackObject with
		// another object switches to homing.
		if (bulletTrack.Count > 0 && trackObject == PlayerCtrl.Instance.gameObject)
		{
			// An expired segment is dequeued in this frame's else branch, so this frame keeps the
			// old velocity and the next segment applies from the next frame.
			if (timeLine < bulletTrack.Peek().trackEndTime)
			{
				_velocity = bulletTrack.Peek().velocity;
				_velocity *= speedScale;
			}
			else
				bulletTrack.Dequeue();
		}
		else
		{
			//target do not exist , then don't update the direction 
			if (trackObject != null)
            {
                Vector3 targetPos = trackObject.transform.position;
                // Aims at height 6, the same height AdjustHeight lines the bullet up to.
                targetPos.y = 6f;
                _velocity = targetPos - tr.position;
            }
			// With no target, the last velocity is kept and rescaled; if it is zero, the bullet
			// stays put and its rotation is left alone.
			_velocity = _velocity.normalized * speed * speedScale;
			if (_velocity != Vector3.zero) {
				tr.rotation = Quaternion.LookRotation(_velocity.normalized);
			}
		}
		timeLine += Time.deltaTime;
		// Fever slows every bullet to a quarter of its speed.
		tr.position += velocity * Time.deltaTime * speedScale * (PlayerCtrl.Instance.IsFevering() ? 0.25f : 1f);
		if (tr.position.z <= MainGameCtrl.instance.transOutOfBoundPos.position.z)
		{
			StageManager.Instance.bulletList.Remove(gameObject);
			gameObject.Recycle();
			return;
		}

		TestHitPlayer();
	}

	public virtual void TakeDamage(float d, bool playSfx=true, bool isbomb=false)
	{
		if(playSfx)
		{
		AudioManager.Instance.PlaySfx("se_Hitbullet");
		}
		// The cast truncates: HP 1 hit for 0.5 gives (int)0.5 = 0, so the bullet is recycled.
		HP = (int)(HP - d);
		if (tr != null)
		{
			// Only hits beyond the reference plane in z feed fever and the stage hit count.
			if (tr.position.z > MainGameCtrl.instance.tranReference.position.z)
			{
				FeverIndicator.Instance.FeverChange(1);
                FeverIndicator.Instance.resetSafeTime();
				Game.instance.stagePlayData.addStageBulletHitCount(1);
			}
		}

		if(tr.position.z < MainGameCtrl.instance.tranReference.position.z)
		{
			StageManager.Instance.waveLogData.bulletCntBatting++;
		}
		StageManager.Instance.waveLogData.bulletCntAll++;

		if (HP <= 0)
		{
			// List removal depends on having a parent; a parentless bullet is only recycled.
			if (parentEnemy != null)
				StageManager.Instance.bulletList.Remove(gameObject);
			gameObject.Recycle();
		}
	}

	protected virtual void AdjustHeight(float adjustTime = 1f)
	{
		float diff = 6f - tr.position.y;
		if (Mathf.Abs(diff) > 0.1f) {
			StartCoroutine(AdjustHeightCoroutine(diff, adjustTime));
		}
	}

	protected virtual IEnumerator AdjustHeightCoroutine(float diff, float adjustTime)
	{
		Vector3 bulletLocalPos = bulletTr.localPosition;
		// The step is taken once per frame, so adjustTime acts as a frame count: diff 2 with
		// adjustTime 1 moves the body the whole 2 units in one frame.
		float adjustDelta = diff / adjustTime;
		while (Mathf.Abs(diff) > 0.1f) {
			bulletLocalPos.y += adjustDelta;
			diff -= adjustDelta;
			bulletTr.localPosition = bulletLocalPos;
			yield return null;
		}
	}

	protected virtual void TestHitPlayer()
	{
		// Horizontal distance only; height is ignored for the 3-unit hit radius.
		Vector3 dis = PlayerCtrl.Instance.tr.position - tr.position;
		dis.y = 0;
		if (dis.magnitude > 3f)
			return;

		if (PlayerCtrl.Instance.hp > 0) {
			HitPlayer ();	
		}
		vfx_hit.Spawn(tr.position, Quaternion.identity);
		AudioManager.Instance.PlaySfx("SFX_BattleScene_HitEnemy");
		FieldUIManager.Instance.AddDamageLabel (PlayerCtrl.Instance.tr.position, attack);
		
		StageManager.Instance.bulletList.Remove(gameObject);
        gameObject.Recycle();
	}

	protected virtual void HitPlayer() {
		if( PlayerCtrl.Instance.hp > 0 ) {
			// Records which enemy dealt a damaging hit before the damage is applied.
			Game.instance.shareEnemyName2 = parentName;	
		}
		PlayerCtrl.Instance.TakeDamage(attack);
	}

	public int getScore ()
	{
		return score;
	}

	public void SetTrackObject (GameObject o) {
		trackObject = o;
	}
}
