/// <summary>
/// The chemical battle armour: its skill is a smoke that weakens the ball striking it (skill
/// parameters: weak time, weak scale).
/// </summary>
public class EnemyChemicalBattleArmor : EnemyBase
{
	public EnemyChemicalBattleArmor()
	{
		SetTables(80, 20, 3, 4);
		skillBulletName = "EnemyBulletSmoke";
	}

	protected override void CastSkill(int skillId)
	{
		EnemyBulletSmoke smoke = FireBullet(skillBulletName) as EnemyBulletSmoke;
		if (smoke != null)
		{
			smoke.weakBuffTime = SkillParam(0, smoke.weakBuffTime);
			smoke.weakBuffScale = SkillParam(1, smoke.weakBuffScale);
		}
	}
}
