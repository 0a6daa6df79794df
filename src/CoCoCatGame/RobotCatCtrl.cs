/*
 * A WhiteCatCtrl variant that adds a fixed 1 SP per combo hit outside skills, then applies the
 * combo attack bonus and hit count.
 */
using UnityEngine;

namespace CoCoCatGame
{
	public class RobotCatCtrl : WhiteCatCtrl
	{

		public override void AddComboAndSkillPoint (bool addSP = true)
		{
			if(addSP && !IsInSkilling())
			{
				float preSP = CalculateSPAccordingToCombo() * spBonusRat;

				if(Game.instance.activeGameItem[0])
				{
					preSP *= 1.5f;
				}

				AddSp(1);
			}
			
			addAttackBonusOfCombo();
			AddHitCount();
		}
	}
}
