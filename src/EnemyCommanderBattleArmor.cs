/// <summary>
/// The commander battle armour: the sturdiest armour, with a homing shot.
/// </summary>
public class EnemyCommanderBattleArmor : EnemyBase
{
	public EnemyCommanderBattleArmor()
	{
		SetTables(100, 25, 3, 5);
		bulletPrefabNames = new string[] { "EnemyBullet04" };
	}
}
