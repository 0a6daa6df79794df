/// <summary>
/// The second boss UFO variant: alone in its wave, so the toughest.
/// </summary>
public class EnemyBossUFO2 : EnemyBossUFO
{
	public EnemyBossUFO2()
	{
		SetTables(500, 60, 4, 6);
	}
}
