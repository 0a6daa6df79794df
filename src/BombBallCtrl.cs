/*
 * Bomb ball skill that freezes scaled game time for a short real-time pause and then damages
 * everything within a skill-level radius. LaunchSkill calls Explode, which spawns the blast effect
 * and calls PrepareForPlay to set Time.timeScale to zero and start stillCountDown. Update counts
 * down with Time.realtimeSinceStartup, because deltaTime stops while time is frozen. When the
 * countdown runs out, Update restores the time scale and calls DealBombDamage; lastRealTime is the
 * timestamp both steps share.
 */
using UnityEngine;
using System.Collections;

public class BombBallCtrl : BallCtrl
{
	private float lastRealTime = 0;

	public GameObject[] bombEffect;

	/// <summary>
	/// Real seconds left before the blast lands; zero means no blast is pending.
	/// </summary>
	private float stillCountDown = 0;

	// parameters on each skill level
	public float[] SP_SKILL_LEVEL_RADIUS = new float[] { 100f, 150f, 200f };
	/// <summary>
	/// Like the radius array, these are indexed by skillLevel - 1, so skillLevel must be 1 to 3;
	/// MAX is the damage multiplier at the centre and MIN the one at the edge of the radius.
	/// </summary>
	public float[] SP_SKILL_LEVEL_POWER_MIN = new float[] { 2.0f, 2.5f, 4.0f };
	public float[] SP_SKILL_LEVEL_POWER_MAX = new float[] { 5.0f, 5.0f, 8.0f };
	public float[] SP_SKILL_LASTING_TIME = new float[3];

	protected override void Start()
	{
		lastRealTime = Time.realtimeSinceStartup;
		voicePreName = "bombcat";
		voiceVariety = new int[] { 2, 3 };

		base.Start();

		// Assigned after base.Start so this is the value in effect once base setup has run.
		isSkillTimeLimit = false;
	}

	public override void Update()
	{
		// The bomb effect will wait for a while after skill trigger
		if (stillCountDown > 0)
		{
			stillCountDown -= Time.realtimeSinceStartup - lastRealTime;
			if (stillCountDown <= 0)
			{
				stillCountDown = 0;
				Time.timeScale = 1.0f;

				DealBombDamage();
			}
		}
		// Refreshed every frame, not only during a countdown, so the first subtraction after
		// PrepareForPlay covers just one frame.
		lastRealTime = Time.realtimeSinceStartup;

		base.Update();
	}

	public override void LaunchSkill(float stillTime = 0.5f)
	{
		Game.instance.stagePlayData.addStageSkillCount(1);
		AchievementManager.Instance.AddAchiveCnt("skill_cnt_" + ballId, 1);
		ballFX.SkillRelease(0.5f);

		Explode();

		PlayVoice(VOICETYPE.SKILL);
	}

	private void DealBombDamage()
	{
		ArrayList Bullets = StageManager.Instance.bulletList;
		int count = Bullets.Count;
		// Walks from the end so the indices still to visit stay valid if an entry is removed
		// during the loop.
		for (int i = count - 1; i >= 0; i--)
		{
			GameObject bullet = Bullets[i] as GameObject;
			if (bullet == null) continue;
			float distance = Vector3.Distance(bullet.transform.position, tr.position);
			if (distance > SP_SKILL_LEVEL_RADIUS[(int)skillLevel - 1])
				continue;

			EnemyBulletBase enemyBullet = bullet.GetComponent<EnemyBulletBase>();
			// Any enemy bullet inside the radius takes 99999 damage, whatever its distance.
			enemyBullet.TakeDamage(99999, false, true);
		}

		for (int i = StageManager.Instance.enemyList.Count - 1; i >= 0; i--) 
		{
			GameObject enemy = StageManager.Instance.enemyList[i] as GameObject;
			if (enemy == null) continue;
			float distance = Vector3.Distance(enemy.transform.position, tr.position);
			if (distance > SP_SKILL_LEVEL_RADIUS[(int)skillLevel - 1])
				continue;

			canCombo = true;
			
			// The multiplier falls linearly from MAX at the centre to MIN at the edge; e.g. level
			// 1 at distance 50: 5 - (5 - 2) * 50 / 100 = 3.5, so damage is ceil(base attack *
			// 3.5).
			float decayRatio = SP_SKILL_LEVEL_POWER_MAX[(int)skillLevel - 1]
				- (SP_SKILL_LEVEL_POWER_MAX[(int)skillLevel - 1] - SP_SKILL_LEVEL_POWER_MIN[(int)skillLevel - 1])
				* distance / SP_SKILL_LEVEL_RADIUS[(int)skillLevel - 1];

			EnemyBase enemyBase = enemy.GetComponent<EnemyBase>();
			AudioManager.Instance.PlaySfx("SFX_BattleScene_HitEnemy", 1f, 1f);
			int damage = Mathf.CeilToInt(GetBaseAtk() * decayRatio);
			enemyBase.TakeDamage(damage, false, enemyBase.transform.position, enemyBase.transform.position, true, false, true);
		}
	}

	private void Explode()
	{
		// Starts the 0.4 second freeze; the damage itself comes later from Update.
		PrepareForPlay(0.4f);

		GameObject bulletWarningObj = Instantiate(bombEffect[level]) as GameObject;
		bulletWarningObj.GetComponent<VFX_Explosion>().SetSkillLevel(level);
		bulletWarningObj.GetComponent<unTimeScaledParticle>().isPrepared = true;

		// Start at the position that is just above the stage.
		Vector3 targetPosition = new Vector3(transform.position.x, 0f, transform.position.z);
		bulletWarningObj.transform.position = targetPosition;

		// Play sfx
		AudioManager.Instance.PlaySfx("ball_explode_1");
	}

	public void PrepareForPlay(float stillTime)
	{
		lastRealTime = Time.realtimeSinceStartup;
		Time.timeScale = 0;

		stillCountDown = stillTime;
	}
}
