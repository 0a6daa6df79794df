using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A level-up item on the field. The ball striking it raises its endless in-game abilities
/// (Game.endlessInGameAbilityLevel, at most MAX_LEVEL each) and shows one label per ability raised;
/// then the item is gone.
/// </summary>
public class Item_ParameterUp : MonoBehaviour
{
	private const int MAX_LEVEL = 5;

	/// <summary>
	/// Indexes of Game.endlessInGameAbilityLevel (the label texts of AddLevelUpLabel: 0 speed,
	/// 1 size, 2 absorb, 3 skill, 4 attack, 5 critical).
	/// </summary>
	public int[] abilityIds = new int[] { (int)ENDLESS_ABILITY.ATK_UP };

	private bool used = false;

	public void OnBallHit()
	{
		if (used)
		{
			return;
		}
		used = true;

		List<int> raised = new List<int>();
		int[] levels = Game.instance.endlessInGameAbilityLevel;
		foreach (int id in abilityIds)
		{
			if (id >= 0 && id < levels.Length && levels[id] < MAX_LEVEL)
			{
				levels[id]++;
				raised.Add(id);
			}
		}
		if (raised.Count > 0)
		{
			FieldUIManager.Instance.AddLevelUpLabel(transform, raised.ToArray());
		}
		AudioManager.Instance.PlaySfx("item_get_demo3");
		// Hidden rather than destroyed: the labels still read this transform's position.
		gameObject.SetActive(false);
	}
}
