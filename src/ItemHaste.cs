using UnityEngine;

/// <summary>
/// The haste drop: for buffTime seconds the balls move speedScale times as fast
/// (PlayerCtrl.spdBuffTime/spdBuffScale, read by BallCtrl.GetNewBallPos).
/// </summary>
public class ItemHaste : PickUpItem
{
	public float buffTime = 10f;
	public float speedScale = 1.5f;

	protected override void Give()
	{
		PlayerCtrl player = PlayerCtrl.Instance;
		player.spdBuffTime = buffTime;
		player.spdBuffScale = speedScale;
		foreach (BallCtrl ball in player.balls)
		{
			if (ball != null)
			{
				ball.SPDUpByItem();
			}
		}
		FieldUIManager.Instance.AddItemLabel(player.tr.position, 0f, DamageType.itemHaste);
	}
}
