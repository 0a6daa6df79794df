/// <summary>
/// The black cat block: a tough blocker with a weak shot.
/// </summary>
public class EnemyBlackCatBlock : EnemyBase
{
	public EnemyBlackCatBlock()
	{
		SetTables(120, 20, 1, 2);
	}
}
