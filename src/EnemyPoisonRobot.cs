/// <summary>
/// The poison robot: its bullet poisons the cat, slowing the balls (skill parameters: slow time,
/// slow scale).
/// </summary>
public class EnemyPoisonRobot : EnemyBase
{
	public EnemyPoisonRobot()
	{
		SetTables(50, 15, 2, 3);
		bulletPrefabNames = new string[] { "EnemyBullet03" };
	}
}
