using UnityEngine;

/// <summary>
/// A clone of the black cat. Its skill summons one dummy into the first free dummy slot of its
/// field column (ids (rectNum + 1) * 3 + i), and the dummy carries that id as its rectNum.
/// </summary>
public class EnemyBlackCatClone : EnemyBlackCat
{
	public string dummyPrefabName = "enemyBlackCatDummy";

	public EnemyBlackCatClone()
	{
		SetTables(60, 15, 2, 3);
		baseCoin = 2;
	}

	protected override void CastSkill(int skillId)
	{
		EnemyAIBlackCatClone ai = GetComponent<EnemyAIBlackCatClone>();
		int maxDummies = ai != null ? ai.MaxDummyNumber : 3;
		for (int i = 0; i < maxDummies; i++)
		{
			int dummyId = (wayFinder.rectNum + 1) * 3 + i;
			if (StageManager.Instance.GetCertainEnemyCount(dummyPrefabName, dummyId) == 0)
			{
				EnemyBase dummy = Summon(dummyPrefabName, tr.position + new Vector3(0f, 0f, -8f));
				if (dummy != null)
				{
					dummy.GetComponent<WayFinder>().rectNum = dummyId;
				}
				return;
			}
		}
	}
}
