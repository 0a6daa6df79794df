/// <summary>
/// Values of Game.ActiveStageType for story stages; 0, the default, is the endless stage.
/// </summary>
public enum StageType
{
    STORY = 1,
    ANTONG = 2,
}
