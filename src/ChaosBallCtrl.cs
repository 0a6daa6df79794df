/*
 * Chaos ball skill: LaunchSkill sets a skill time by skill level, and while it lasts every enemy
 * hit also gets a CHAOS debuff.
 */
using UnityEngine;

public class ChaosBallCtrl : BallCtrl
{
	public readonly float[] SP_SKILL_LEVEL_PROB = new float[] { 1000f, 1000f, 1000f };
	public readonly float[] SP_SKILL_LASTING_TIME = new float[] { 100f, 200f, 300f };

	public readonly float[] SP_SKILL_EFFECT_TIME = new float[] { 100f, 200f, 300f };


	protected override void Start()
	{
		base.Start();
	}

	public override void LaunchSkill(float stillTime = 0.5f)
	{
		base.LaunchSkill(0.5f);

		skillTimeLeft = SP_SKILL_LASTING_TIME[(int)skillLevel - 1];

		changeAppearance();
	}

	public override void HitEnemy(Collider col, Vector3 effPos, bool weakpoint = false)
	{
		base.HitEnemy(col, effPos, weakpoint);
		EnemyBase EB;
		if (weakpoint)
		{
			EB = col.gameObject.GetComponentInParent<EnemyBase>();
			
		}
		else
		{
			EB = col.gameObject.GetComponent<EnemyBase>();
		}

		if (skillTimeLeft > 0)
		{
			// The duration shrinks with the enemy's resistance out of 1000; e.g. at level 2
			// against resistance 250: 200 * (1 - 0.25) = 150.
			EB.applyDebuff(EnemyBase.Debuff.CHAOS, SP_SKILL_EFFECT_TIME[(int)skillLevel - 1] * (1f - EB.debuffResistance[2] / 1000f));
		}
	}

	private void changeAppearance()
	{
		
	}

	public override void SkillOver()
	{
		// nothing to do now
	}
}
