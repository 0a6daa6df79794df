/// <summary>
/// The coins picked up in the current stage, rolled up in the stage HUD.
/// </summary>
public class CoinIndicator : HeaderCoinIndicator
{
    private static CoinIndicator _instance;
    public static CoinIndicator Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// A stage starts with no coins picked up, whatever the player holds.
    /// </summary>
    protected override void Awake()
    {
        _instance = this;
        Reset();
    }

    /// <summary>
    /// Back to 0 at once, for a new stage.
    /// </summary>
    public void Reset()
    {
        Set(0, 0);
    }
}
