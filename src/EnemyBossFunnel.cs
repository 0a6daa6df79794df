/// <summary>
/// A funnel of the boss UFO (EnemyBossUFO.TakeoverFunnel). It keeps moving along its path: each
/// finished walk asks its AI for the next one.
/// </summary>
public class EnemyBossFunnel : EnemyBase
{
	public EnemyBossFunnel()
	{
		SetTables(30, 10, 1, 2);
	}

	protected override void OnMoveFinished()
	{
		EnemyAIBossFunnel ai = GetComponent<EnemyAIBossFunnel>();
		if (ai != null)
		{
			ai.GenerateNextCommand();
		}
	}
}
