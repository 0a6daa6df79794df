/// <summary>
/// Indexes of Game.activeGameItem.
/// </summary>
public enum GAME_ITEM
{
    ATK_INVERT_BY_HP = 7,
}
