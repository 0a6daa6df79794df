/*
 * Drill ball skill. While skillTimeLeft is positive, the ball spins, passes through enemies and
 * box obstacles, deals damage on every frame of contact and is pushed to drillingSpeed while
 * touching them. Outside the skill it bounces, but only on its first contact with a collider in a
 * frame. DoReflectBall routes each contact to the Hit methods and clears isFirstHit on a repeat
 * contact with the same collider. OnTriggerStay sets isDrilling, AdjustVelocity consumes it, and
 * LateUpdate resets both flags every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrillBallCtrl : BallCtrl
{
	/// <summary>
	/// Set by OnTriggerStay while the skill touches something; read and cleared by AdjustVelocity
	/// and cleared again in LateUpdate.
	/// </summary>
	public bool isDrilling = false;
    static Dictionary<string, int> pb;
	public float[] SP_SKILL_LASTING_TIME = new float[] { 100f, 200f, 300f };
    //碰撞过之后加速到15
    public float drillingSpeed = 15f;
    /// <summary>
    /// True until DoReflectBall sees the same collider twice in a row; LateUpdate sets it back
    /// every frame.
    /// </summary>
    private bool isFirstHit = true;

	protected override void Start()
	{
		voicePreName = "drill";
		voiceVariety = new int[] { 2, 3 };

		// Set before base.Start, like the voice settings, so it is in place when base setup runs.
		drillable = true;
		
		base.Start();
	}

	public override void Update()
	{
		base.Update();

		// drill rotation
        if (skillTimeLeft > 0.0f)
        {
            // Spins the outer model at 1800 degrees per second of scaled time while the skill
            // lasts.
            this.transform.FindChild("ball").Rotate(0f, 0f, 1800f * Time.deltaTime);
        }
	}

	public override void LaunchSkill(float stillTime = 0.5f)
	{
		base.LaunchSkill(0.5f);
		// The trail is hidden for the skill and turned back on in SkillOver.
		tr.FindChild("tail").GetComponent<TrailRenderer>().enabled = false;

		skillTimeLeft = SP_SKILL_LASTING_TIME[(int)skillLevel - 1];
		
		// rotate ball
		transform.FindChild("ball/ball").Rotate(140f, 0, 0);

        Transform vfx = tr.FindChild("VFX_Drill");
        ParticleSystem[] particles = vfx.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem p in particles)
        {
            p.enableEmission = true;
        }
	}

	public override void SkillOver()
	{
		tr.FindChild("tail").GetComponent<TrailRenderer>().enabled = true;

		// reset rotation
        transform.FindChild("ball").localRotation = Quaternion.Euler(Vector3.zero);
		transform.FindChild("ball/ball").Rotate(-140f, 0, 0);
        Transform vfx = tr.FindChild("VFX_Drill");
        ParticleSystem[] particles = vfx.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem p in particles)
        {
            p.enableEmission = false;
        }

		base.SkillOver();
	}

	public override void HitEnemy(Collider col, Vector3 effPos, bool weakpoint = false)
	{
        EnemyBase EB;
        if (weakpoint)
        {
            EB = col.gameObject.GetComponentInParent<EnemyBase>();

        }
        else
        {
            EB = col.gameObject.GetComponent<EnemyBase>();
        }


		if (!isCollided)
		{
			return;
		}

		if (!canCombo)
		{
        	canCombo = true;
		}

        CapsuleCollider enemyCollider = (CapsuleCollider)col;
        Vector3 enemyCenter = enemyCollider.transform.TransformPoint(enemyCollider.center);

        //第一颗子球击中敌人
        if (skillTimeLeft <= 0f && isFirstHit)
        {
            SphereCollider ballCollider = (SphereCollider)collider;
            enemyCenter.y = tr.position.y;

            // Calculating the reflection of the skill child ball from the normal of the touching point with the enemy
            float e;
            float m;
            float n;

            // n is the distance from the enemy centre to the ball's line of motion; l1 and l are
            // then reused as distances along that line, and l0 is how far to move along the
            // velocity to reach the touching position.
            float l1 = (tr.position - enemyCenter).magnitude;
            float l0;
            float l = ballCollider.radius + enemyCollider.radius;
            
            if (ballVelocity.x != 0)
            {
                m = ballVelocity.z / ballVelocity.x;
                e = tr.position.z - tr.position.x * m;
                n = Mathf.Abs(enemyCenter.x * m - enemyCenter.z * 1f + e) / Mathf.Sqrt(m * m + 1);
            }
            else
            {
                n = enemyCenter.x - tr.position.x;
            }

            l1 = Mathf.Sqrt(l1 * l1 - n * n);
            l = Mathf.Sqrt(l * l - n * n);
            if (Vector3.Dot(enemyCenter - tr.position, ballVelocity) >= 0)
            {
                l0 = l1 - l;
            }
            else
            {
                l0 = -l - l1;
            }
            Vector3 curTarget = tr.position + ballVelocity.normalized * l0;
            Vector3 surface = curTarget - enemyCenter;
            surface.y = 0;

            // The direction of the skill child ball normal reflect
            ballReflectBuffer.Add(Vector3.Reflect(ballVelocity, surface.normalized));

        }

        // A repeat contact with the same collider while the skill is off deals no damage.
        if(!isFirstHit && skillTimeLeft <=0.0f)
        {
            return;
        }


        int damage = GetBaseAtk();

		if (skillTimeLeft > 0.0f)
		{
            // Rounded up; e.g. 25 * 1.5 = 37.5 gives 38.
            damage = Mathf.CeilToInt(damage * ATK_RAT[skillLevel - 1]);
		}
		bool bIsCrit = UnityEngine.Random.Range(0f, 1f) < criticalRat[level] / 100f ? true : false;
		Vector3 normal = (tr.position + enemyCenter) / 2f;

		EB.TakeDamage(damage, bIsCrit, effPos, normal, weakpoint);
	}

    protected override void HitBoxObstacle(Collider col, Vector3 effPos)
    {
        if (!isCollided)
        {
            return;
        }

        if (!canCombo)
        {
            canCombo = true;
        }



        // During the skill, boxes are passed through, except when the ball is below tranReference
        // on z, where it still bounces.
        if ((skillTimeLeft <= 0.0f && isFirstHit) || tr.position.z < MainGameCtrl.instance.tranReference.position.z)
        {
            SphereCollider ballCollider = (SphereCollider)collider;
            BoxCollider col3d = (BoxCollider)col;
            Vector3 normal = Common.calNormalWhenSphereHitBox2D(col3d.transform.TransformPoint(col3d.center), col3d.transform.localScale, ballCollider.transform.TransformPoint(ballCollider.center), ballCollider.radius, ballVelocity);

            // A zero normal from calNormalWhenSphereHitBox2D means no bounce is applied.
            if (normal == Vector3.zero)
            {
                return;
            }
            ballVelocity = Vector3.Reflect(ballVelocity, normal);
        }
    }

    /// <summary>
    /// Runs on every frame of overlap, so an enemy touching the drilling ball takes a hit each
    /// frame, not once per entry.
    /// </summary>
    public override void OnTriggerStay(Collider col)
    {
        if (((col.tag == "tag_enemy") || (col.tag == "tag_weakpoint")) && (skillTimeLeft > 0.0f))
        {
            Vector3 effPos = base.transform.position;
            Vector3 distance = col.gameObject.transform.position - effPos;
            // The effect position is the point on the ball's surface facing the collider, moved
            // one unit lower on z.
            effPos += distance.normalized * _ballRadius;
            effPos.z -= 1;
            EnemyBase EB;
            if (col.tag == "tag_weakpoint")
            {
                EB = col.gameObject.GetComponentInParent<EnemyBase>();

            }
            else
            {
                EB = col.gameObject.GetComponent<EnemyBase>();
            }

            int damage = GetBaseAtk();

            if (skillTimeLeft > 0.0f)
            {
                damage = Mathf.CeilToInt(damage * ATK_RAT[skillLevel - 1]);
            }
            // The cast throws InvalidCastException if the enemy or weakpoint collider is not a
            // CapsuleCollider.
            CapsuleCollider enemyCollider = (CapsuleCollider)col;
            Vector3 enemyCenter = enemyCollider.transform.TransformPoint(enemyCollider.center);
            enemyCenter.y = tr.position.y;
            bool bIsCrit = UnityEngine.Random.Range(0f, 1f) < criticalRat[level] / 100f ? true : false;
            Vector3 normal = (tr.position + enemyCenter) / 2f;

            EB.TakeDamage(damage, bIsCrit, effPos, normal, col.tag == "tag_weakpoint");
        }
        if (col.tag == "tag_enemy" || col.tag == "tag_weakpoint" || col.tag == "tag_boxobstacle")
        {
            if (skillTimeLeft > 0.0f)
            {
                //做出钻头的表现 接触敌人时加速
                isDrilling = true;
            }
        }
    }



    public override void AdjustVelocity()
    {
        base.AdjustVelocity();
        if (isDrilling)
        {
            // Scales the velocity by drillingSpeed / _ballSpeedCurrent; e.g. at a current speed of
            // 10 this is 15 / 10 = 1.5. Clearing the flag means the boost applies once for each
            // time it is set.
            ballVelocity *= drillingSpeed / _ballSpeedCurrent;
            isDrilling = false;
        }
    }


    public override void DoReflectBall(Collider col)
    {
        if (col.tag != "tag_drop_item" && col.tag != "tag_enemy" && col.tag != "tag_enemy_bullet" && col.tag != "tag_weakpoint" && col.tag != "tag_boxobstacle" && col.tag != "tag_levelUp_item")
        {
            return;
        }

        // Repeat contacts with the same collider are dropped, except for enemies, weakpoints and
        // anything hit while drilling, which keep taking hits.
        if (previousCollider == col && col.tag != "tag_enemy" && col.tag != "tag_weakpoint" && !isDrilling)
        {
            return;
        }
        // A repeat contact marks later hits in this frame as not first, which stops bounces and
        // skill-off damage in HitEnemy.
        if(previousCollider == col)
        {
            //前一次碰撞和现在碰撞的是同一个 
            isFirstHit = false;
        }
        previousCollider = col;
        preWallTag = string.Empty;


        Vector3 effPos = base.transform.position;
        Vector3 distance = col.gameObject.transform.position - effPos;
        effPos += distance.normalized * _ballRadius;
        effPos.z -= 1;

        switch (col.gameObject.tag)
        {
            case "tag_enemy":
                HitEnemy(col, effPos);
                break;
            case "tag_weakpoint":
                HitEnemy(col, effPos, true);
                break;
            case "tag_enemy_bullet":
                HitBullet(col, effPos);
                break;
            case "tag_drop_item":
                HitDropItem(col, effPos);
                break;
            case "tag_boxobstacle":
                HitBoxObstacle(col, effPos);
                break;
            case "tag_levelUp_item":
                HitLvUpItem(col);
                break;
        }
    }

    public override void LateUpdate()
    {
        base.LateUpdate();
        isDrilling = false;
        // Resets both per-frame flags, so each frame starts with a fresh first hit and no drilling
        // boost.
        isFirstHit = true;
    }




}
