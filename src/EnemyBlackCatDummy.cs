/// <summary>
/// A dummy summoned by a black cat clone; weak.
/// </summary>
public class EnemyBlackCatDummy : EnemyBase
{
	public EnemyBlackCatDummy()
	{
		SetTables(20, 5, 1, 2);
	}
}
