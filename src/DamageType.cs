/// <summary>
/// Kind of a floating label over the field: a hit, a heal, or an item picked up.
/// </summary>
public enum DamageType
{
	normal,
	critical,
	skill,
	recover,
	itemRecover,
	itemSkillPoint,
	itemFever,
	itemPowerUp,
	itemHaste
}
