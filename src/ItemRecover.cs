using UnityEngine;

/// <summary>
/// The recover drop: the ball touching it gives the cat back recoverHp HP (at most to full).
/// </summary>
public class ItemRecover : PickUpItem
{
	public int recoverHp = 10;

	protected override void Give()
	{
		PlayerCtrl player = PlayerCtrl.Instance;
		int preHp = player.hp;
		// A cat already down is not brought back by an item.
		if (preHp > 0)
		{
			player.hp = Mathf.Min(preHp + recoverHp, player.getUserMaxHP());
		}
		FieldUIManager.Instance.PlayerIndicator.HPChange(player.hp - preHp);
		FieldUIManager.Instance.PlayerIndicator.SetShellHP(preHp, player.hp);
		FieldUIManager.Instance.AddItemLabel(player.tr.position, player.hp - preHp, DamageType.itemRecover);
	}
}
