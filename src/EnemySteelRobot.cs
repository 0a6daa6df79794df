/// <summary>
/// The steel robot: a robot whose body hits do half damage.
/// </summary>
public class EnemySteelRobot : EnemyRobot
{
	public EnemySteelRobot()
	{
		bodyDamageRate = 0.5f;
	}
}
