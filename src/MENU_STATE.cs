/// <summary>
/// States of the stage result popup, in the order it passes through them.
/// </summary>
public enum MENU_STATE
{
    Off,
    On,
    BasicCounting,
    BonusCounting,
    Result,
}
