/*
 * Relays timed callbacks from an animated object to scripts on its parent or grandparent, to sound
 * playback and to UI panel singletons. Most handlers look up a component on transform.parent, such
 * as EnemyBase, EnemyBlackCat or EnemyBossUFO, and call one method on it; others play a sound or
 * open and close a panel. No handler is called inside this class, and each takes no argument or
 * one int, the shape Unity animation events use to invoke methods by name. The only state of its
 * own is the counter that gates the two step sounds; several handlers also clear IsDying on this
 * object's Animator.
 */
using UnityEngine;
using System.Collections;

public class AnimeEventReceiver : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// Requires a parent carrying EnemyBase. Under an active CHAOS debuff the enemy takes its own
	/// attack value as damage instead of firing bullet id.
	/// </summary>
	private void GenerateAttackBullet(int id)
	{

		//親オブジェクトの取得
		GameObject parentObj = transform.parent.gameObject;

		EnemyBase parentScript = parentObj.GetComponent<EnemyBase> ();

		// Both conditions must hold: a CHAOS debuff whose time has run out falls through to a
		// normal attack.
		if (parentScript.debuffType == EnemyBase.Debuff.CHAOS && parentScript.debuffTimeLeft > 0) {
			parentScript.TakeDamage (parentScript.getAttack (), false, parentScript.transform.position, parentScript.transform.position, true, true, false);
		} else {
			//子から親のスクリプトを呼ぶ
			parentObj.GetComponent<EnemyBase> ().GenerateAttackBullet (id);
		}
	}

	/// <summary>
	/// Passes skillId straight through to the parent EnemyBase, which must exist.
	/// </summary>
	private void LaunchSkill(int skillId)
	{
		//親オブジェクトの取得
		GameObject parentObj = transform.parent.gameObject;
		EnemyBase parentScript = parentObj.GetComponent<EnemyBase> ();

		parentScript.UseSkill (skillId);
	}

	private void GenerateRoarVFX()
	{
		//子から親のスクリプトを呼ぶ
		GameObject parentObj = transform.parent.gameObject;
		// Only works when the parent carries EnemyBlackCat; GetComponent returns null otherwise
		// and the call throws.
		parentObj.GetComponent<EnemyBlackCat> ().RoarToClear ();
	}

	private void OnEnemyDied()
	{
		GameObject parentObj = transform.parent.gameObject;
		// The parent handles the death first; the flag is then cleared on this object's Animator,
		// so the IsDying condition no longer holds.
		parentObj.GetComponent<EnemyBase>().Died();
		GetComponent<Animator>().SetBool (Animator.StringToHash("IsDying"), false);
	}

	private void AddScoreBufferToBoard()
	{
	}

	/// <summary>
	/// Unlike the other handlers this one works on its own object. Each EnemyBullet02 below it is
	/// released, and then this object is destroyed.
	/// </summary>
	private void ActivateMissileScript()
	{
		GameObject parentObj = this.transform.gameObject;
		EnemyBullet02[] scripts = parentObj.GetComponentsInChildren<EnemyBullet02>();

		foreach (EnemyBullet02 eb2 in scripts) {
			// Takeover moves each bullet out of this hierarchy with SetParent(null), so the
			// bullets outlive the Destroy below.
			eb2.Takeover ();
		}

		Destroy (parentObj);
	}

	private void avoidAnimationDie()
	{
		GetComponent<Animator>().SetBool (Animator.StringToHash("IsDying"), false);
	}

	/// <summary>
	/// UFOを殺されるアニメーション用
	/// </summary>
	private void avoidAnimationDieUFO()
	{
		GetComponent<Animator>().SetBool (Animator.StringToHash("IsDying"), false);

		// A pooled glass-break effect is placed 10 units above this object, after the dying flag
		// is cleared.
		GameObject go = ObjectPoolExtensions.Spawn(LoadManager.LoadVFXPrefab("VFX_Glass_Break"));
		Vector3 p = transform.position;
		p.y += 10;
		go.transform.position = p;
	}

	private void RefreshPowerupUI()
	{
	}

	private void TakeoverBossFunnel()
	{
		GameObject parentObj = transform.parent.gameObject;
		parentObj.GetComponent<EnemyBossUFO>().TakeoverFunnel();
	}

	private void BossUFOAttack()
	{
		//子から親のスクリプトを呼ぶ
		GameObject parentObj = transform.parent.gameObject;
		parentObj.GetComponent<EnemyBossUFO>().LaunchHugeAttack();

		// WaitForSeconds uses scaled time, so the end trigger fires 2 seconds after the attack
		// only while timeScale is 1.
		StartCoroutine(BossUFOAttakEndCoroutine());
	}

	private IEnumerator BossUFOAttakEndCoroutine()
	{
		yield return new WaitForSeconds(2f);
		GetComponent<Animator>().SetTrigger ("TriggerAttack3End");
	}

	private void EnableCollider()
	{
		GameObject parentObj = transform.parent.gameObject;
		// The CapsuleCollider is looked up on the parent object, reached through its EnemyBase.
		parentObj.GetComponent<EnemyBase>().GetComponent<CapsuleCollider>().enabled = true;
	}

	/// <summary>
	/// Shared by ShowStepSound and ShowBallJumpSound. Whichever of them is called first stays
	/// silent: counter++ reads 0 and then becomes 1, and every later call passes the test.
	/// </summary>
	int counter = 0;
	/// <summary>
	/// foot sound
	/// </summary>
	private void ShowStepSound()
	{
		// The increment runs even while an ad is playing, because it sits on the left of the &&
		// and is always evaluated.
		if (counter++ > 0 && !Game.instance.inPlayingAd)
		{
			AudioManager.Instance.PlaySfx("SFX_HomeScene_WhiteCatFootStep", 0.5f, 1f);
		}
	}

	/// <summary>
	/// ball jump sound
	/// </summary>
	private void ShowBallJumpSound()
	{
		if (counter++ > 0 && !Game.instance.inPlayingAd)
		{
			AudioManager.Instance.PlaySfx("SFX_HomeScene_CatballJump", 1f, 1f);
		}
	}

	/// <summary>
	/// Refreshs the cat shop U.
	/// </summary>
	private void RefreshCatShopUI()
	{
		// Reaches two levels up, so the grandparent must carry CatShopScript.
		GameObject parentObj = transform.parent.parent.gameObject;
		parentObj.GetComponent<CatShopScript>().RefreshCatShopUI();
	}

	/// <summary>
	/// camera  sound
	/// </summary>
	private void CameraSound()
	{
		AudioManager.Instance.PlaySfx("SFX_ResultScene_ScreenShot", -1f, 1f);
	}

	private void OpenDoorSFX()
	{
		AudioManager.Instance.PlaySfx ("door_open", -1f, 1f);
	}

	/// <summary>
	/// Each pair below forwards to a static singleton, which must already exist when the event
	/// fires.
	/// </summary>
	private void ActiveBallSelectorPanel(){ BallSelectorPanelCtrl.instance.ActivePanel ();}
	private void DeactiveBallSelectorPanel(){ BallSelectorPanelCtrl.instance.DeactivePanel();}

	private void ActiveResumePanel() { EndlessResumeMenu.instance.ActivePanel(); }
	private void DeactiveResumePanel() { EndlessResumeMenu.instance.DeactivePanel(); }

	private void ActiveCoinShopPanel() { CoinShop.instance.ActivePanel(); }
	private void DeactiveCoinShopPanel() { CoinShop.instance.DeactivePanel(); }

	private void ActiveConfigPanel() { ConfigScript.instance.ActivePanel(); }
	private void DeactiveConfigPanel() { ConfigScript.instance.DeactivePanel(); }

	private void ActiveCatShopPanel() { CatShopScript.instance.ActivePanel(); }
	private void DeactiveCatShopPanel() { CatShopScript.instance.DeactivePanel(); }

	private void ActiveTransportPanel() { EndlessTransport.instance.ActivePanel(); }
	private void DeactiveTransportPanel() { EndlessTransport.instance.DeactivePanel(); }

	private void ActiveRatePanel() { RateScript.instance.ActivePanel(); }
	private void DeactiveRatePanel() { RateScript.instance.DeactivePanel(); }

	private void ActiveLeadboardPanel() { PanelLeaderboard.instance.ActivePanel(); }
	private void DeactiveLeadboardPanel() { PanelLeaderboard.instance.DeactivePanel(); }

	private void ActiveAchievementsPanel() { PanelAchievements.instance.ActivePanel(); }
	private void DeactiveAchievementsPanel() { PanelAchievements.instance.DeactivePanel(); }

	private void ActiveTutorialEnemyInstructionPanel() { TutorialManager.Instance.ActiveEnemyInstruction(); }
	private void DeactiveTutorialEnemyInstructionPanel() { TutorialManager.Instance.DeactiveEnemyInstruction(); }
		
	private void ActiveTutorialItemIntroductionPanel() { TutorialManager.Instance.ActiveItemIntroduction(); }
	private void DeactiveTutorialItemIntroductionPanel() { TutorialManager.Instance.DeactiveItemIntroduction(); }

	private void ActiveToWatchAdPanel() { PanelToWatchAd.Instance.ActivePanel(); }
	private void DeactiveToWatchAdPanel() { PanelToWatchAd.Instance.DeactivePanel(); }

}
