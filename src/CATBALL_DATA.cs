/// <summary>
/// Column indexes of Game.masterBallData.
/// </summary>
public enum CATBALL_DATA
{
    CATKIND_ID = 1,
}
