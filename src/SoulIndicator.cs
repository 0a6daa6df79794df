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

    protected override void Awake()
    {
        _instance = this;
        base.Awake();
    }
}
