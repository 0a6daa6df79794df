/*
 * Drives the player's HP, shell HP and SP bars on top of IndicatorControl. SetPlayer must run
 * first, because Initiate only sets thresholds, totals and starting fills when a player is
 * assigned. SPChange clamps SP to its total, finds the SP level and maps SP into that level's fill
 * band on the bar, then starts the base tween. Each level rise is queued in spChargeBuffer, and
 * SPTweenUpdate plays one queued charge per update: highlight flash, sound, dialog, ball and
 * player reactions. Shell HP runs its own iTween, guarded by the shared tweening1 flag.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

namespace CoCoCatGame
{

	public class PlayerIndicatorControl : IndicatorControl
	{
		private Image 	spBar_Hilight;
		protected Image shellHpBar;

		protected PlayerCtrl _player;
		private int SKILL_LEVEL;
		/// <summary>
		/// SP thresholds per level: Initiate sets them to 50, 100 and 150, and setSkillParameters
		/// copies them from spSkillLevelValue.
		/// </summary>
		private float SP_LEVEL_1;			// 等级1還可以加技能(未滿)
		private float SP_LEVEL_2;			// 等级2還可以加技能(已滿)
		private float SP_LEVEL_3;				// 等级3還可以加技能(已滿)

		/// <summary>
		/// Fill bands on the SP bar: level 1 from 0 (SP 0 maps to 0 in SPChange) to 0.152, level 2
		/// from 0.155 to 0.355, level 3 from 0.356 to 0.5, so full SP gives a fillAmount of 0.5.
		/// </summary>
		protected float SP_MAXFILL_1 = 0.152f;
		protected float SP_MINFILL_1;

		protected float SP_MINFILL_2 = 0.155f;
		protected float SP_MAXFILL_2 = 0.355f;

		protected float SP_MINFILL_3 = 0.356f;
		protected float SP_MAXFILL_3 = 0.5f;

		public int[] spSkillLevelValue = new int[] {50, 100, 150};

		private int spChargeBuffer = 0;

		private int currentSPLevel = 1;
		private int previousSPLevel = 1;

		public CharacterDialogControl dialog;


		public override void Awake ()
		{
			base.Awake();
			shellHpBar = tr.FindChild("Shell_HP_Quantity").GetComponent<Image>();

			HP_MAXFILL = 1;
			HP_MINFILL = 0;
		}

		public void SetPlayer(PlayerCtrl player)
		{
			_player = player;
			Initiate();
		}

		protected override void Initiate()
		{
			if(_player)
			{
				spBar_Hilight = tr.FindChild("SP_Hilight").GetComponent<Image>();
				
				// Fixed at three levels, so GetCurrentSPLevel can return up to 4.
				SKILL_LEVEL = 3;
				
				SP_LEVEL_1 = 50;
				switch(SKILL_LEVEL)
				{
				case 2:
					SP_LEVEL_2 = 100;
					break;
				case 3:
					SP_LEVEL_2 = 100;
					SP_LEVEL_3 = 150;
					break;
				}

				totalHP = 50;
				currentHP = totalHP;
				displayedHP = HP_MAXFILL;
				targetHP = totalHP;

				totalSP = 150;
				currentSPLevel = 1;
				currentSP = 0;
				SP_MINFILL = SP_MINFILL_1;
				SP_MAXFILL = SP_MAXFILL_3;
				displayedSP = SP_MINFILL;
				targetSP = SP_MINFILL;

				spBar_Hilight.canvasRenderer.SetAlpha(0);
			}
		}

		public override void Reset()
		{
			Initiate();
			shellHpBar.fillAmount = HP_MINFILL;
			spBar.fillAmount = SP_MINFILL;
			hpBar.fillAmount = HP_MAXFILL;
		}

		// Use this for initialization
		void Start ()
		{
		
		}

		public void setSkillParameters(){
				
			// Only thresholds up to SKILL_LEVEL are copied; before Initiate runs, SKILL_LEVEL is
			// 0, so only level 1 is set.
			SP_LEVEL_1 = spSkillLevelValue[0];
			
			switch(SKILL_LEVEL ){
			case 2:
				
				SP_LEVEL_2 = spSkillLevelValue[1];
				
				break;
			case 3:
				
				SP_LEVEL_2 = spSkillLevelValue[1];
				SP_LEVEL_3 = spSkillLevelValue[2];
				
				break;
			default :
				break;
			}
		}
		
		public override void SPChange(float changedSP)
		{
			float preSP = currentSP;

			// SP never passes totalSP (150): at 140, adding 30 adds only 10.
			if(currentSP + changedSP > totalSP)
			{
				changedSP = totalSP - currentSP;
			}

			currentSP += changedSP;

			previousSPLevel = currentSPLevel;
			currentSPLevel = GetCurrentSPLevel();
			if(currentSPLevel <= 1)
			{
				dialog.Hide();
			}

			// Only a rise counts, and a jump of two levels in one call still queues just one
			// charge.
			if(currentSPLevel > previousSPLevel)
			{
				spChargeBuffer++;
			}

			switch(currentSPLevel)
			{
			case 1:
				displayedSP = preSP / SP_LEVEL_1 * SP_MAXFILL_1;
				targetSP = currentSP / SP_LEVEL_1 * SP_MAXFILL_1;
				break;

			case 2:
				// Both tween ends use the current level's band, so the start value is mapped into
				// it too: going from 40 to 70 gives level 2, targetSP (20/50)*0.2+0.155 = 0.235
				// and displayedSP (-10/50)*0.2+0.155 = 0.115.
				targetSP = ((currentSP - SP_LEVEL_1) / (SP_LEVEL_2 - SP_LEVEL_1)) * (SP_MAXFILL_2 - SP_MINFILL_2) + SP_MINFILL_2;
				displayedSP = ((preSP - SP_LEVEL_1) / (SP_LEVEL_2 - SP_LEVEL_1)) * (SP_MAXFILL_2 - SP_MINFILL_2) + SP_MINFILL_2;
				break;

			// Level 4 is a full charge (SP at its clamp, SP_LEVEL_3): band 3 filled to its top.
			case 3:
			case 4:
				targetSP = ((currentSP - SP_LEVEL_2) / (SP_LEVEL_3 - SP_LEVEL_2)) * (SP_MAXFILL_3 - SP_MINFILL_3) + SP_MINFILL_3;
				displayedSP = ((preSP - SP_LEVEL_2) / (SP_LEVEL_3 - SP_LEVEL_2)) * (SP_MAXFILL_3 - SP_MINFILL_3) + SP_MINFILL_3;
				break;
			}
			
			StartCoroutine(SPChangeCoroutine());
		}
		
		protected override void SPTweenUpdate(float iptSp)
		{
			base.SPTweenUpdate(iptSp);
			spBar_Hilight.fillAmount = iptSp;

			// One queued charge plays per tween update, so several queued rises play on successive
			// updates.
			if(spChargeBuffer > 0)
			{
				spChargeBuffer--;
				StartCoroutine(SPChargedEffectCoroutine());

				AudioManager.Instance.PlaySfx("skillcharge_demo3", 1f);
				dialog.Dsiplay();

				BallCtrl ball = PlayerCtrl.Instance.getCurrentBall();
				if(ball != null)
				{
					ball.GetComponent<BallFXControl>().SkillReady();
				}

				PlayerCtrl.Instance.SkillChargeAnimation();
			}
		}
		
		protected override void SPTweenComplete()
		{
			base.SPTweenComplete();
		}

		protected IEnumerator SPChargedEffectCoroutine()
		{
			// Toggles the highlight alpha between 0 and 1 every 5 frames for 120 frames (24
			// toggles), then hides it.
			int framer = 0;
			int tgtFramer = 120;
			float alphaChange = 0;
			while(framer < tgtFramer)
			{
				if(framer % 5 == 0)
				{
					alphaChange = 1 - alphaChange;
					spBar_Hilight.canvasRenderer.SetAlpha(alphaChange);
				}
				framer++;
				
				yield return null;
			}
			
			spBar_Hilight.canvasRenderer.SetAlpha(0);
		}



		// 由目前的SP回傳目前SP所在等级
		public int GetCurrentSPLevel()
		{
			// The 0.01 makes an exact threshold count as the next level: SP 50 gives 50.01, above
			// SP_LEVEL_1, so level 2, and full SP 150 gives level 4. SKILL_LEVEL values other than
			// 1 to 3 fall through to level 1.
			float totalCurrentSP = currentSP + 0.01f;
			switch(SKILL_LEVEL)
			{
			case 1:
				return 1;
			case 2:
				{
					if(totalCurrentSP <= SP_LEVEL_1)
					{
						return 1;
					}
					else if(totalCurrentSP <= SP_LEVEL_2)
					{
						return 2;
					}
					else
					{
						return 3;
					}
				}

			case 3:
			{
				if(totalCurrentSP <= SP_LEVEL_1)
				{
					return 1;
				}
				else if(totalCurrentSP <= SP_LEVEL_2)
				{
					return 2;
				}
				else if(totalCurrentSP <= SP_LEVEL_3)
				{
					return 3;
				}
				else
				{
					return 4;
				}
			}
			}
			
			return 1;
		}

		public void SetShellHP(float preHP, float afterHP)
		{
			// Interpolates the HP fraction between HP_MINFILL and HP_MAXFILL. With the 0 and 1 set
			// in Awake, 25 of 50 HP gives 0.5. Relies on totalHP set by Initiate.
			float preHPRate = preHP / totalHP * HP_MAXFILL + (1 - preHP / totalHP) * HP_MINFILL;
			float afterHPRate = afterHP / totalHP * HP_MAXFILL + (1 - afterHP / totalHP) * HP_MINFILL;
			
			StartCoroutine(ShellHPChangeCoroutine(preHPRate, afterHPRate));
		}

		protected virtual IEnumerator ShellHPChangeCoroutine(float preHPRate, float afterHPRate)
		{
			// A running shell tween is stopped first (iTween.Stop stops every iTween on this
			// object), and one frame passes before the new tween starts.
			if(tweening1)
			{
				iTween.Stop(gameObject);
				tweening1 = false;
				yield return null;
			}
			
			Hashtable tweenHash = new Hashtable();
			tweenHash.Add("name", "shellHpDownTween");
			tweenHash.Add("from", preHPRate);
			tweenHash.Add("to", afterHPRate);
			tweenHash.Add("easeType", iTween.EaseType.easeOutCirc);
			tweenHash.Add("time", 0.5f);
			// The callbacks are called by name on this object, so renaming ShellHPTweenUpdate or
			// ShellHPTweenComplete breaks the tween.
			tweenHash.Add("onupdatetarget", gameObject);
			tweenHash.Add("oncompletetarget", gameObject);
			tweenHash.Add("onupdate", "ShellHPTweenUpdate");
			tweenHash.Add("oncomplete", "ShellHPTweenComplete");
			
			tweening1 = true;
			iTween.ValueTo(gameObject, tweenHash);
		}

		protected virtual void ShellHPTweenUpdate(float iptHp)
		{
			shellHpBar.fillAmount = iptHp;
		}

		protected virtual void ShellHPTweenComplete()
		{
			tweening1 = false;
		}

		public void SetShellHpBar(float iptHp)
		{
			shellHpBar.fillAmount = iptHp;
		}



	}
}
