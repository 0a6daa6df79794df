using UnityEngine;

/// <summary>
/// The fever drop: the ball touching it fills the fever gauge, so the fever starts.
/// </summary>
public class ItemFever : PickUpItem
{
	protected override void Give()
	{
		FeverIndicator.Instance.FeverChange(FeverIndicator.Instance.feverCount);
		FieldUIManager.Instance.AddItemLabel(PlayerCtrl.Instance.tr.position, 0f, DamageType.itemFever);
	}
}
