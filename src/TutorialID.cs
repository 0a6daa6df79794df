/// <summary>
/// Tutorials of the home and result screens, as indexes into PlayerData.tutorialDone.
/// </summary>
public enum TutorialID
{
    WaveMap = 22,
    FinalTreasureFragment = 23,
    GetCatBall = 24,
}
