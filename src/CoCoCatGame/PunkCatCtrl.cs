/*
 * A WhiteCatCtrl variant with an 11.25 s fever; when fever starts, it interrupts all enemies and
 * forces every remaining one to taunt.
 */
using UnityEngine;

namespace CoCoCatGame
{
	public class PunkCatCtrl : WhiteCatCtrl
	{
		
		public override void Start ()
		{
			base.Start ();
			feverTimeLength = 11.25f;
		}

		public override void OnFeverStart ()
		{
			base.OnFeverStart ();

			StageManager.Instance.InterruptAllEnemy();
			// Walks the list backwards and skips null or destroyed entries.
			for(int i = StageManager.Instance.enemyList.Count - 1; i >= 0 ; i--)
			{
				GameObject iptObject = StageManager.Instance.enemyList[i] as GameObject;
				if(!iptObject)
				{
					continue;
				}
				iptObject.GetComponent<EnemyAIBase>().ForceToTaunt();
			}
		}
	}
}
