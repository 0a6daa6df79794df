/// <summary>
/// The guard UFO: armoured, so body hits do half damage.
/// </summary>
public class EnemyLittleUFOGarder : EnemyBase
{
	public EnemyLittleUFOGarder()
	{
		SetTables(50, 12, 1, 2);
		bodyDamageRate = 0.5f;
	}
}
