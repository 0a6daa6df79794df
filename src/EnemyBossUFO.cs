using UnityEngine;

/// <summary>
/// The boss UFO. Its animation events release the funnels it carries (TakeoverFunnel) and fire
/// its huge beam at the cat (LaunchHugeAttack).
/// </summary>
public class EnemyBossUFO : EnemyBase
{
	public float hugeAttackRate = 3f;
	public float hugeBeamTime = 2f;

	public EnemyBossUFO()
	{
		SetTables(400, 50, 3, 5);
		baseCoin = 10;
	}

	/// <summary>
	/// The funnels under the boss become enemies of their own: they leave the boss, join
	/// StageManager's list and fly their paths until only summoned enemies are left.
	/// </summary>
	public void TakeoverFunnel()
	{
		foreach (EnemyBossFunnel funnel in GetComponentsInChildren<EnemyBossFunnel>(true))
		{
			funnel.transform.SetParent(null, true);
			funnel.enemyName = "enemyBossFunnel";
			funnel.level = level;
			funnel.autoDie = true;
			funnel.gameObject.SetActive(true);
			if (!StageManager.Instance.enemyList.Contains(funnel.gameObject))
			{
				StageManager.Instance.enemyList.Add(funnel.gameObject);
			}
		}
	}

	public void LaunchHugeAttack()
	{
		VFXBeam beam = GetComponentInChildren<VFXBeam>();
		if (beam != null)
		{
			beam.ShootBeam(PlayerCtrl.Instance.tr.position, hugeBeamTime);
		}
		HitPlayer(getAttack() * hugeAttackRate);
	}
}
