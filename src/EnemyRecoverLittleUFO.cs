using UnityEngine;

/// <summary>
/// A little UFO whose attack heals the other enemies: each gets the skill's points plus its share
/// of their max HP (skill parameters "12,0.2" by default).
/// </summary>
public class EnemyRecoverLittleUFO : EnemyBase
{
	protected override void ShootAttack(int id)
	{
		float points = SkillParam(0, 12f);
		float share = SkillParam(1, 0.2f);
		foreach (GameObject obj in StageManager.Instance.enemyList)
		{
			EnemyBase other = obj.GetComponent<EnemyBase>();
			if (other == null || other == this || other.IsDying)
			{
				continue;
			}
			other.Recover(Mathf.CeilToInt(points + share * other.maxHP));
		}
	}
}
