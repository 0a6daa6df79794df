/// <summary>
/// The steel battle armour: a battle armour whose body hits do half damage.
/// </summary>
public class EnemySteelBattleArmor : EnemyBattleArmor
{
	public EnemySteelBattleArmor()
	{
		bodyDamageRate = 0.5f;
	}
}
