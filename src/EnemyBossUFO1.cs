/// <summary>
/// The first boss UFO variant (the boss UFO's funnels and huge beam, less HP).
/// </summary>
public class EnemyBossUFO1 : EnemyBossUFO
{
	public EnemyBossUFO1()
	{
		SetTables(300, 40, 3, 5);
	}
}
