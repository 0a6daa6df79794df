/// <summary>
/// The robot: sturdier than the UFOs, with a homing shot.
/// </summary>
public class EnemyRobot : EnemyBase
{
	public EnemyRobot()
	{
		SetTables(50, 15, 2, 3);
		bulletPrefabNames = new string[] { "EnemyBullet04" };
	}
}
