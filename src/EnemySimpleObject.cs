/// <summary>
/// A still object to strike (such as a credit in the staff stage).
/// </summary>
public class EnemySimpleObject : EnemyBase
{
}
