/// <summary>
/// Holder of the power-up state of the session (Game.powerupCtrl); nothing reads it yet.
/// </summary>
public class PowerupCtrl
{
}
