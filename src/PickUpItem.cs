using UnityEngine;

/// <summary>
/// A drop the ball picks up. It gives its item once: the pick-up's animation event sends UseItem a
/// second time.
/// </summary>
public abstract class PickUpItem : DropItemBase
{
	private bool used = false;

	public override void UseItem()
	{
		if (used)
		{
			return;
		}
		used = true;
		base.UseItem();
		Give();
		// No clip plays the pick-up, so its event (ItemAnimationReceiver) is sent here.
		transform.FindChild("item").SendMessage("SpawnItemVFX");
	}

	/// <summary>
	/// Gives the item to the cat and shows its label.
	/// </summary>
	protected abstract void Give();
}
