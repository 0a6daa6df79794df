using UnityEngine;

/// <summary>
/// The black cat: a boss whose skill (when it is left alone) summons its clones, as many as the
/// skill parameter says. Its roar clears the debuffs of every enemy on the field.
/// </summary>
public class EnemyBlackCat : EnemyBase
{
	public string clonePrefabName = "enemyBlackCatClone";
	public float cloneSpacing = 12f;

	public EnemyBlackCat()
	{
		SetTables(300, 50, 3, 5);
		bulletPrefabNames = new string[] { "EnemyBullet04" };
		baseCoin = 10;
	}

	public void RoarToClear()
	{
		foreach (GameObject obj in StageManager.Instance.enemyList)
		{
			EnemyBase enemy = obj.GetComponent<EnemyBase>();
			if (enemy != null)
			{
				enemy.debuffType = Debuff.NONE;
				enemy.debuffTimeLeft = 0f;
			}
		}
	}

	protected override void CastSkill(int skillId)
	{
		int count = Mathf.Max(1, (int)SkillParam(0, 2f));
		for (int i = 0; i < count; i++)
		{
			// Side by side in front of the cat, alternating left and right.
			float side = (i / 2 + 1) * cloneSpacing * (i % 2 == 0 ? -1f : 1f);
			Summon(clonePrefabName, tr.position + new Vector3(side, 0f, -cloneSpacing * 0.5f));
		}
	}
}
