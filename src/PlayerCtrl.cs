using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CoCoCatGame;

/// <summary>
/// The player's cat: its HP and SP, the balls it bats (the current one, the second one to switch
/// to, and skill clones) and its buffs (item attack and speed, enemy poison). MainGameCtrl hands it
/// the player's swipes, taps and skill taps. Bullets hurt it through TakeDamage; at HP 0 the game
/// goes to MainGameCtrl's OVER state, which calls StageManager.Lose.
/// </summary>
public class PlayerCtrl : MonoBehaviour
{
	private const string BALL_PREFAB_DIR = "Prefabs/Ball/";
	private const float BALL_HEIGHT = 6f;
	private const int MAX_RALLY_LEVEL = 5;

	private static PlayerCtrl _instance;
	public static PlayerCtrl Instance
	{
		get { return _instance; }
	}

	[HideInInspector] public Transform tr;
	public int maxHP = 50;
	public float maxSP = 150f;
	[HideInInspector] public int hp;
	[HideInInspector] public float sp;

	/// <summary>
	/// Every ball on the field: the current one and any skill clones.
	/// </summary>
	[HideInInspector] public List<BallCtrl> balls = new List<BallCtrl>();
	/// <summary>
	/// The ball id (of Game.masterBallData) of the current ball.
	/// </summary>
	[HideInInspector] public int mainBallId;

	[HideInInspector] public float atkBuffTime = 0f;
	[HideInInspector] public float atkBuffScale = 0f;
	[HideInInspector] public float spdBuffTime = 0f;
	[HideInInspector] public float spdBuffScale = 1f;
	[HideInInspector] public float poisonSlowTime = 0f;
	[HideInInspector] public float poisonSlowScale = 1f;

	public float switchTime = 0.5f;
	public float callBackTime = 0.5f;

	protected bool fevering = false;
	protected BallCtrl currentBall;
	protected Animator animator;

	private bool restored = false;
	private float barSp = 0f;

	void Awake()
	{
		_instance = this;
		tr = transform;
		animator = GetComponentInChildren<Animator>();
		hp = maxHP;
	}

	public virtual void Start()
	{
		if (!restored)
		{
			hp = maxHP;
			sp = 0f;
		}
		PlayerIndicatorControl indicator = Indicator();
		if (indicator != null)
		{
			indicator.SetPlayer(this);
			indicator.Reset();
			barSp = 0f;
			RefreshBars();
		}

		mainBallId = Game.instance.playerData.firstBallId;
		currentBall = CreateBall(mainBallId, StartPos());
		if (currentBall != null)
		{
			UpdateSkillLevel();
			currentBall.InitAnimation();
			currentBall.ballFX.EnableBallVFXs();
		}
	}

	protected virtual void Update()
	{
		float dt = Time.deltaTime;
		if (atkBuffTime > 0f)
		{
			atkBuffTime -= dt;
			if (atkBuffTime <= 0f)
			{
				atkBuffTime = 0f;
				foreach (BallCtrl ball in LiveBalls())
				{
					ball.ATKBuffEnd();
				}
			}
		}
		if (spdBuffTime > 0f)
		{
			spdBuffTime -= dt;
			if (spdBuffTime <= 0f)
			{
				spdBuffTime = 0f;
				foreach (BallCtrl ball in LiveBalls())
				{
					ball.speedUpBuffEnd();
				}
			}
		}
		if (poisonSlowTime > 0f)
		{
			poisonSlowTime -= dt;
			if (poisonSlowTime <= 0f)
			{
				poisonSlowTime = 0f;
				PoisonBuffOver();
			}
		}

		if (Time.timeScale > 0f)
		{
			foreach (BallCtrl ball in LiveBalls())
			{
				ball.AdjustVelocity();
			}
			CheckMissedBall();
		}
	}

	#region HP, SP and buffs

	public int getUserMaxHP()
	{
		return maxHP;
	}

	public void TakeDamage(float damage)
	{
		MainGameCtrl.GAME_STATE state = MainGameCtrl.instance.state;
		if (hp <= 0 || damage <= 0f || (state != MainGameCtrl.GAME_STATE.PLAYING && state != MainGameCtrl.GAME_STATE.READY))
		{
			return;
		}
		int preHp = hp;
		int hurt = Mathf.CeilToInt(damage);
		hp = Mathf.Max(0, hp - hurt);
		Game.instance.stagePlayData.addStageHurt(preHp - hp);
		Game.instance.stagePlayData.lastDamageWave = StageManager.Instance.waveCnt;
		ShowHp(preHp);
		if (animator != null)
		{
			animator.SetTrigger("Trigger_Damage");
		}
		if (hp <= 0)
		{
			// MainGameCtrl takes the run to StageManager.Lose from here.
			MainGameCtrl.instance.state = MainGameCtrl.GAME_STATE.OVER;
			MainGameCtrl.instance.SetTapEnable(false);
		}
	}

	public void Revive()
	{
		int preHp = hp;
		hp = maxHP;
		ShowHp(preHp);
		MainGameCtrl.instance.canSwipe = true;
	}

	/// <summary>
	/// Restores HP and SP of a resumed run (StagePlayData.resetStageData). The bars show them
	/// barDelayFrames frames later, once the HUD has set itself up.
	/// </summary>
	public void SetHpAndSp(int hp, float sp, int barDelayFrames)
	{
		this.hp = Mathf.Clamp(hp, 1, maxHP);
		this.sp = Mathf.Clamp(sp, 0f, maxSP);
		restored = true;
		UpdateSkillLevel();
		StartCoroutine(RefreshBarsCoroutine(barDelayFrames));
	}

	public void AddSp(float value)
	{
		float preSp = sp;
		sp = Mathf.Clamp(sp + value, 0f, maxSP);
		if (sp != preSp)
		{
			RefreshBars();
		}
		if (sp > preSp)
		{
			UpdateSkillLevel();
		}
	}

	public void ApplyPoisonBuff(float time, float scale)
	{
		poisonSlowTime = time;
		poisonSlowScale = scale;
	}

	/// <summary>
	/// The poison has ended: every ball moves at full speed again.
	/// </summary>
	public void PoisonBuffOver()
	{
		foreach (BallCtrl ball in LiveBalls())
		{
			ball.poisonSlowDown = 1f;
		}
	}

	public bool IsFevering()
	{
		return fevering;
	}

	public void GetSoul()
	{
		Game.instance.stagePlayData.addStageSoul(1);
		if (SoulIndicator.Instance != null)
		{
			SoulIndicator.Instance.AddTargetNumber(1);
		}
	}

	/// <summary>
	/// A ball's hit on an enemy; the cats add SP and combo bonuses.
	/// </summary>
	public virtual void AddComboAndSkillPoint(bool addSP = true)
	{
		AddHitCount();
	}

	protected void AddHitCount()
	{
		Game.instance.stagePlayData.addStageHitCount(1);
		if (ComboIndicator.Instance != null)
		{
			ComboIndicator.Instance.AddUpCombo(1);
		}
	}

	#endregion

	#region balls

	public BallCtrl getCurrentBall()
	{
		return currentBall;
	}

	public bool IsInSkilling()
	{
		BallCtrl ball = getCurrentBall();
		return ball != null && ball.skillTimeLeft > 0f;
	}

	public bool isToCloseBattingZone()
	{
		BallCtrl ball = getCurrentBall();
		return ball != null && ball.closeBattingZoneWhileSkilling;
	}

	/// <summary>
	/// Swipe from startPos to endPos (screen): strikes every ball in the batting zone.
	/// </summary>
	public bool ReactForSwiping(Vector2 startPos, Vector2 endPos)
	{
		List<BallCtrl> struck = BallsInBattingZone();
		foreach (BallCtrl ball in struck)
		{
			ball.ReactForSwiping(startPos, endPos);
			OnBallStruck(ball);
		}
		return struck.Count > 0;
	}

	/// <summary>
	/// Tap at targetPos (screen): every ball in the batting zone flies toward it.
	/// </summary>
	public bool ReactForTap(Vector2 targetPos)
	{
		List<BallCtrl> struck = BallsInBattingZone();
		foreach (BallCtrl ball in struck)
		{
			ball.ReactForTap(targetPos);
			OnBallStruck(ball);
		}
		if (struck.Count > 0 && FieldUIManager.Instance != null)
		{
			FieldUIManager.Instance.DeployMark(targetPos);
		}
		return struck.Count > 0;
	}

	/// <summary>
	/// The current ball's skill, when SP fills at least one band (the ball's SP_SKILL_VALUE). Each
	/// full band is one skill level (at most 3); the skill uses up all SP.
	/// </summary>
	public bool LaunchSkill()
	{
		BallCtrl ball = getCurrentBall();
		if (ball == null || hp <= 0 || Time.timeScale == 0f || IsInSkilling() || sp < ball.SP_SKILL_VALUE)
		{
			return false;
		}
		UpdateSkillLevel();
		AddSp(-sp);
		ball.LaunchSkill();
		return true;
	}

	/// <summary>
	/// Each SP band filled (the ball's SP_SKILL_VALUE) is one skill level of the current ball, at
	/// most 3; the skill is ready from level 1. Spending SP keeps the level the skill was cast at.
	/// </summary>
	private void UpdateSkillLevel()
	{
		BallCtrl ball = getCurrentBall();
		if (ball == null || ball.SP_SKILL_VALUE <= 0 || ball.skillTimeLeft > 0f)
		{
			return;
		}
		ball.setSkillLevel(Mathf.Clamp((int)(sp / ball.SP_SKILL_VALUE), 1, 3));
	}

	/// <summary>
	/// The current ball flies back to the cat; swiping waits until it is there
	/// (BallCtrl.SwitchComplete).
	/// </summary>
	public void CallBackBall()
	{
		BallCtrl ball = getCurrentBall();
		if (ball == null)
		{
			return;
		}
		ball.ballVelocity = Vector3.zero;
		ball.rallyCount = 0;
		ResetCombo(ball);
		HideTail(ball);
		MainGameCtrl.instance.canSwipe = false;
		ball.SwitchBallAnimation(callBackTime);
	}

	/// <summary>
	/// Swaps the current ball for the other equipped one, which comes out where the old one was
	/// and flies to the cat. Without a second ball the ball is only called back.
	/// </summary>
	public void switchBall()
	{
		int firstId = Game.instance.playerData.firstBallId;
		int secondId = Game.instance.playerData.secondBallId;
		if (secondId < 0)
		{
			CallBackBall();
			return;
		}
		int nextId = mainBallId == firstId ? secondId : firstId;

		Vector3 pos = StartPos();
		BallCtrl old = getCurrentBall();
		if (old != null)
		{
			pos = old.tr.position;
			pos.y = BALL_HEIGHT;
			old.ballVelocity = Vector3.zero;
			old.isCollided = false;
			balls.Remove(old);
			old.RemoveBall(0f);
		}

		BallCtrl ball = CreateBall(nextId, pos);
		if (ball == null)
		{
			MainGameCtrl.instance.canSwipe = true;
			return;
		}
		currentBall = ball;
		mainBallId = nextId;
		UpdateSkillLevel();
		ball.InitAnimation();
		ball.ballFX.EnableBallVFXs();
		HideTail(ball);
		MainGameCtrl.instance.canSwipe = false;
		ball.SwitchBallAnimation(switchTime);
	}

	/// <summary>
	/// A skill clone (resourcesPath is a ball prefab under Resources) at the current ball, gone
	/// after lifeTime seconds.
	/// </summary>
	public BallCtrl CreateCloneBall(int level, int skillLevel, string resourcesPath, float lifeTime)
	{
		GameObject prefab = Resources.Load(resourcesPath) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("No ball prefab " + resourcesPath);
			return null;
		}
		BallCtrl source = getCurrentBall();
		Vector3 pos = source != null ? source.tr.position : StartPos();
		GameObject obj = Instantiate(prefab, pos, Quaternion.identity) as GameObject;
		BallCtrl ball = obj.GetComponent<BallCtrl>();
		ball.setLevel(level);
		ball.setSkillLevel(skillLevel);
		ball.lifeTime = lifeTime;
		PrepareBall(ball);
		balls.Add(ball);
		return ball;
	}

	/// <summary>
	/// The ball has crossed out of the batting zone: the aiming marks let go.
	/// </summary>
	public void BallGoOutBattingZoon()
	{
		if (FieldUIManager.Instance == null)
		{
			return;
		}
		foreach (AimingMark mark in FieldUIManager.Instance.marks)
		{
			if (!mark.IsVacent())
			{
				mark.Unlock();
			}
		}
	}

	/// <summary>
	/// The ball has come back into the batting zone: a mark locks on it.
	/// </summary>
	public void BallComeInBattingZoon()
	{
		BallCtrl ball = getCurrentBall();
		if (ball != null && FieldUIManager.Instance != null)
		{
			FieldUIManager.Instance.DeployMark(ball);
		}
	}

	/// <summary>
	/// Once per return of the ball: one more rally, and the combo of its flight ends unless
	/// canCombo (fever keeps it).
	/// </summary>
	public void CheckAndSetRallyAndCombo(bool canCombo)
	{
		BallCtrl ball = getCurrentBall();
		if (ball == null)
		{
			return;
		}
		ball.rallyCount++;
		if (ball.rallyCount > Game.instance.stagePlayData.StageMaxRally)
		{
			Game.instance.stagePlayData.StageMaxRally = ball.rallyCount;
		}
		if (!canCombo)
		{
			ResetCombo(ball);
		}
		if (ball.ballFX != null)
		{
			ball.ballFX.UpdateFX(Mathf.Min(ball.rallyCount, MAX_RALLY_LEVEL));
		}
	}

	public void SkillChargeAnimation()
	{
		if (animator != null)
		{
			animator.SetTrigger("Trigger_SkillCharge");
		}
	}

	protected void ResetCombo(BallCtrl ball)
	{
		ball.comboCount = 0;
		ball.swipeBonus = 1f;
		if (ComboIndicator.Instance != null)
		{
			ComboIndicator.Instance.ResetCombo();
		}
	}

	#endregion

	private BallCtrl CreateBall(int ballId, Vector3 pos)
	{
		if (ballId < 0 || ballId >= Game.instance.masterBallData.GetLength(0))
		{
			return null;
		}
		string path = BALL_PREFAB_DIR + Game.instance.masterBallData[ballId, 0];
		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("No ball prefab " + path);
			return null;
		}
		GameObject obj = Instantiate(prefab, pos, Quaternion.identity) as GameObject;
		BallCtrl ball = obj.GetComponent<BallCtrl>();
		ball.ballId = ballId;
		ApplyBallTables(ball, ballId);
		int exp = Game.instance.playerData.ball.ContainsKey(ballId) ? Game.instance.playerData.ball[ballId].exp : 0;
		ball.setLevel(Game.instance.getBallLv(ballId, exp) - 1);
		PrepareBall(ball);
		balls.Add(ball);
		return ball;
	}

	/// <summary>
	/// The ball's numbers by level come from Config: attack range, critical rate and speed
	/// (the ball's properties; as both its top and lowest speed), SP charge and switch cool-down.
	/// </summary>
	private void ApplyBallTables(BallCtrl ball, int ballId)
	{
		List<Config.CatballProperties> properties;
		if (!Config.Instance._catballProperties.TryGetValue(Game.instance.masterBallData[ballId, 1], out properties))
		{
			return;
		}
		for (int i = 0; i < properties.Count && i < ball.atkTableMax.Length; i++)
		{
			ball.atkTableMin[i] = properties[i].attackDown;
			ball.atkTableMax[i] = properties[i].attackUp;
			ball.criticalRat[i] = properties[i].critical;
			ball.ballSpeedMax[i] = properties[i].speed;
			ball.ballSpeedMin[i] = properties[i].speed;
			ball.spCharge[i] = Config.chgOfBall[ballId, i];
			ball.readyCoolDown[i] = Config.rdyOfBall[ballId, i];
		}
	}

	/// <summary>
	/// The blink of a ball's effects waits until the ball is removed (BallCtrl.RemoveBall starts it).
	/// </summary>
	private void PrepareBall(BallCtrl ball)
	{
		if (ball.ballFX != null)
		{
			ball.ballFX.isPaused = true;
		}
	}

	private Vector3 StartPos()
	{
		Vector3 pos = MainGameCtrl.instance.transStartPos.position;
		return new Vector3(pos.x, BALL_HEIGHT, pos.z);
	}

	private List<BallCtrl> LiveBalls()
	{
		balls.RemoveAll(b => b == null);
		return new List<BallCtrl>(balls);
	}

	private List<BallCtrl> BallsInBattingZone()
	{
		List<BallCtrl> inZone = new List<BallCtrl>();
		float line = MainGameCtrl.instance.tranReference.position.z;
		foreach (BallCtrl ball in LiveBalls())
		{
			if (ball.canSwipe && ball.isCollided && ball.tr.position.z <= line)
			{
				inZone.Add(ball);
			}
		}
		return inZone;
	}

	private void OnBallStruck(BallCtrl ball)
	{
		VFXBallStrike strike = ball.ballFX != null ? ball.ballFX.GetBallStrike() : null;
		if (strike != null)
		{
			strike.Play();
		}
		if (animator != null)
		{
			animator.SetTrigger("Trigger_Swing");
		}
	}

	/// <summary>
	/// A ball that got past the cat stops at the out-of-bound line (BallCtrl.Update); it is put
	/// back at the start, and its rally and combo end.
	/// </summary>
	private void CheckMissedBall()
	{
		BallCtrl ball = getCurrentBall();
		if (ball == null)
		{
			return;
		}
		if (ball.tr.position.z < MainGameCtrl.instance.transOutOfBoundPos.position.z + 5f && ball.ballVelocity.z < 0f)
		{
			ResetCombo(ball);
			ball.Miss();
		}
	}

	private void HideTail(BallCtrl ball)
	{
		Transform tail = ball.tr.FindChild("tail");
		if (tail != null)
		{
			tail.gameObject.SetActive(false);
		}
	}

	private PlayerIndicatorControl Indicator()
	{
		return FieldUIManager.Instance != null ? FieldUIManager.Instance.PlayerIndicator : null;
	}

	private void ShowHp(int preHp)
	{
		PlayerIndicatorControl indicator = Indicator();
		if (indicator != null && hp != preHp)
		{
			indicator.HPChange(hp - preHp);
			indicator.SetShellHP(preHp, hp);
		}
	}

	private void RefreshBars()
	{
		PlayerIndicatorControl indicator = Indicator();
		if (indicator != null && sp != barSp)
		{
			indicator.SPChange(sp - barSp);
			barSp = sp;
		}
	}

	private IEnumerator RefreshBarsCoroutine(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			yield return null;
		}
		PlayerIndicatorControl indicator = Indicator();
		if (indicator != null)
		{
			indicator.HPChange(hp - maxHP);
			indicator.SetShellHpBar((float)hp / maxHP);
		}
		RefreshBars();
	}
}
