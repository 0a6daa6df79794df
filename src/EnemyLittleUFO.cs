/// <summary>
/// The little UFO: the plain enemy (EnemyBase's defaults are its numbers).
/// </summary>
public class EnemyLittleUFO : EnemyBase
{
}
