/*
 * Adds a gifted count to the player's item table and creates the entry when the item ID is not yet
 * there.
 */
using UnityEngine;

public class PresentManager {

	public PresentManager() {

	}

	public void ApplyPresent(int itemId, int count) {
		if (Game.instance.playerData.item.ContainsKey (itemId))
			Game.instance.playerData.item [itemId] += count;
		else {
			Game.instance.playerData.item [itemId] = count;
		}
	}

}
