using UnityEngine;

/// <summary>
/// The power-up drop: for buffTime seconds every hit of the balls adds atkScale of their attack
/// (PlayerCtrl.atkBuffTime/atkBuffScale, read by BallCtrl.GetBaseAtk).
/// </summary>
public class ItemPowerUp : PickUpItem
{
	public float buffTime = 10f;
	public float atkScale = 0.5f;

	protected override void Give()
	{
		PlayerCtrl player = PlayerCtrl.Instance;
		player.atkBuffTime = buffTime;
		player.atkBuffScale = atkScale;
		foreach (BallCtrl ball in player.balls)
		{
			if (ball != null)
			{
				ball.ATKUpByItem();
			}
		}
		FieldUIManager.Instance.AddItemLabel(player.tr.position, 0f, DamageType.itemPowerUp);
	}
}
