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
		// The item plays its pick-up clip; the clip's event (ItemAnimationReceiver) shows it and removes the drop.
		transform.FindChild("item").GetComponent<Animator>().SetTrigger("Trigger_Get");
	}

	/// <summary>
	/// Gives the item to the cat and shows its label.
	/// </summary>
	protected abstract void Give();
}
