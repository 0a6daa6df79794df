/*
 * Ninja ball skill that spawns phantom copies of itself. LaunchSkill sets the skill time and calls
 * cloneBalls, which asks PlayerCtrl for the clones. Each clone is sent in a random direction and
 * gets this ball's speed, size, crit and level settings. HitEnemy bounces the ball off the enemy's
 * circle, tilts the rebound by a random angle and deals damage, which is raised by ATK_RAT while
 * the skill runs.
 */
using UnityEngine;

public class CloneBallCtrl : BallCtrl
{
	/// <summary>
	/// Indexed by skillLevel - 1; no count may exceed the three prefab names below, since
	/// cloneBalls picks a prefab by loop index.
	/// </summary>
	public int[] SP_SKILL_LEVEL_BALL_COUNT = new int[] { 1, 2, 2 };
	public float[] SP_SKILL_LASTING_TIME = new float[] { 5f, 5f, 8f };

	private string[] ninjaPrefabName = new string[] { "Prefabs/Ball/ninjaBall1", "Prefabs/Ball/ninjaBall2", "Prefabs/Ball/ninjaBall3" };

    protected override void Start()
	{
		voicePreName = "ninja";
        voiceVariety = new int[] { 1, 1 };
        closeBattingZoneWhileSkilling = true;
		base.Start();
	}

	public override void LaunchSkill(float stillTime = 0.5f)
	{
		base.LaunchSkill(0.5f);

		skillTimeLeft = SP_SKILL_LASTING_TIME[(int)skillLevel - 1];
		cloneBalls(SP_SKILL_LEVEL_BALL_COUNT[(int)skillLevel - 1], skillTimeLeft);
	}

	private void cloneBalls(int num, float skillTime)
	{
		for (int i = 0; i < num; ++i)
		{
			// The clone's own lifetime is one second shorter than skillTime.
			BallCtrl copyBall = PlayerCtrl.Instance.CreateCloneBall(level, skillLevel, ninjaPrefabName[i], skillTime - 1f);

            copyBall.GetComponent<BallFXControl>().EnableBallVFXs();
			//随机一个方向发射幻影球
			float xRan = Random.Range(MainGameCtrl.instance.bounding.xMin, MainGameCtrl.instance.bounding.xMax);
			float zRan = Random.Range(MainGameCtrl.instance.bounding.yMin, MainGameCtrl.instance.bounding.yMax);
			// The direction points from the origin toward a random point in the bounding
			// rectangle, flattened to the XZ plane and normalized.
			Vector3 ranDirection = new Vector3(xRan, 0, zRan).normalized;

			//复制此球的参数
			copyBall.Init(this, ranDirection);
			copyBall.skillTimeLeft = skillTime;
			copyBall.ballSpeedMin = ballSpeedMin;
			copyBall.ballSpeedMax = ballSpeedMax;
			
			copyBall.GetComponent<SphereCollider>().radius = this.GetComponent<SphereCollider>().radius;
			copyBall.transform.localScale = this.transform.localScale;

			copyBall.criticalRat = this.criticalRat;
            copyBall.level = this.level;

            copyBall.poisonSlowDown = this.poisonSlowDown;
            //幻影球与此球相同
		}
	}

	public override void HitEnemy(Collider col, Vector3 effPos, bool weakpoint = false)
	{
		if (!isCollided)
		{
			return;
		}
		//击中敌人后，移动方向要变化
		//表面以球体击中的目标的位置为准；而方向变化是以击中敌人精灵（AABox）的中心点为准的
		int damage = GetBaseAtk();
		if (skillTimeLeft > 0.0f)
		{
			damage = (int)(damage * ATK_RAT[skillLevel - 1]);
		}

		SphereCollider ballCollider = (SphereCollider)collider;
		CapsuleCollider enemyCollider = (CapsuleCollider)col;
		Vector3 enemyCenter = enemyCollider.transform.TransformPoint(enemyCollider.center);
		enemyCenter.y = tr.position.y;

		// Angle between the ball's velocity and the direction toward the center of enemy
		float angle = Common.Angle360(ballVelocity, enemyCenter - tr.position);
		if (!weakpoint)
		{
			// The circle moves toward the enemy
			if (angle < 90 || angle > 270)
			{
				// h is the distance from the enemy centre to the ball's line of motion, and l0 is
				// how far to move along the velocity to reach the touching position; e.g. ball at
				// origin moving +x, enemy at (8,0,3), radii sum 5: h = 3, l0 = 8 - 4 = 4, contact
				// at (4,0,0), surface (-4,0,-3).
				float l1 = (tr.position - enemyCenter).magnitude;
				float e, m, h, l0;
				float l = ballCollider.radius + enemyCollider.radius;
				if (ballVelocity.x != 0)
				{
					m = ballVelocity.z / ballVelocity.x;
					e = tr.position.z - tr.position.x * m;
					h = Mathf.Abs(enemyCenter.x * m - enemyCenter.z * 1f + e) / Mathf.Sqrt(m * m + 1);
				}
				else
				{
					h = enemyCenter.x - tr.position.x;
				}

				float l1_square = Mathf.Sqrt(l1 * l1 - h * h);
				float l_square = Mathf.Sqrt(l * l - h * h);
				if (Vector3.Dot(enemyCenter - tr.position, ballVelocity) >= 0)
				{
					l0 = l1_square - l_square;
				}
				else
				{
					l0 = -l_square - l1_square;
				}
				Vector3 curTarget = tr.position + ballVelocity.normalized * l0;
				Vector3 surface = curTarget - enemyCenter;
				surface.y = 0;

				ballVelocity = Vector3.Reflect(ballVelocity, surface.normalized);

				// Add a random angle to this bullet
				Quaternion rat = Quaternion.Euler(0f, Random.Range(0f, factorRandomColliding), 0f);
				ballVelocity = rat * ballVelocity;
			}
		}

		EnemyBase EB;
		if (weakpoint)
		{
			EB = col.gameObject.GetComponentInParent<EnemyBase>();
			
		}
		else
		{
			EB = col.gameObject.GetComponent<EnemyBase>();
		}

		// criticalRat holds a percentage per level, compared with a uniform roll from 0 to 1.
		bool bIsCrit = UnityEngine.Random.Range(0f, 1f) < criticalRat[level] / 100f ? true : false;
		// The point halfway between the ball and enemy centres is passed as the normal argument.
		Vector3 normal = (tr.position + enemyCenter) / 2f;
		EB.TakeDamage(damage, bIsCrit, effPos, normal, weakpoint);
	}
}
