/// <summary>
/// Indexes of Game.endlessInGameAbilityLevel.
/// </summary>
public enum ENDLESS_ABILITY
{
    ATK_UP = 4,
}
