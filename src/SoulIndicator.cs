/// <summary>
/// The souls collected in the current stage, rolled up in the stage HUD.
/// </summary>
public class SoulIndicator : HeaderCoinIndicator
{
    private static SoulIndicator _instance;
    public static SoulIndicator Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// A stage starts with no souls collected, whatever the player holds.
    /// </summary>
    protected override void Awake()
    {
        _instance = this;
        Set(0, 0);
    }
}
