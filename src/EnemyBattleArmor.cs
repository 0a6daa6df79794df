/// <summary>
/// The battle armour: its skill launches its drill, and it has no other until the drill is gone
/// (ResetDrill, from the drill bullet).
/// </summary>
public class EnemyBattleArmor : EnemyBase
{
	private bool hasDrill = true;

	public EnemyBattleArmor()
	{
		SetTables(80, 20, 3, 4);
		skillBulletName = "EnemyBulletDrill";
	}

	public void ResetDrill()
	{
		hasDrill = true;
	}

	protected override void CastSkill(int skillId)
	{
		if (hasDrill && FireBullet(skillBulletName) != null)
		{
			hasDrill = false;
		}
	}
}
