/// <summary>
/// The chick: a bonus enemy worth more coins. It never keeps a wave going: once only such enemies
/// are left it runs off (autoDie).
/// </summary>
public class EnemyChicken : EnemyBase
{
	public EnemyChicken()
	{
		SetTables(20, 5, 0, 0);
		autoDie = true;
		baseCoin = 5;
	}
}
