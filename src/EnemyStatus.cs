/// <summary>
/// Status icons shown over an enemy while a debuff holds it (FieldUIManager.DeployStatusIcon).
/// </summary>
public enum EnemyStatus
{
	Stun,
	Chaos
}
