using UnityEngine;

/// <summary>
/// The skill-point drop: the ball touching it gives the cat sp SP (one skill band).
/// </summary>
public class ItemSp : PickUpItem
{
	public float sp = 50f;

	protected override void Give()
	{
		PlayerCtrl.Instance.AddSp(sp);
		FieldUIManager.Instance.AddItemLabel(PlayerCtrl.Instance.tr.position, sp, DamageType.itemSkillPoint);
	}
}
