using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// An enemy on the field. StageManager.CreateEnemy sets it up from its level tables, and its
/// EnemyAI* component drives it with the command methods. Each command plays a state on the
/// "model" Animator and puts it back to Idle when it is done (the AI acts only from Idle). The
/// attack's and skill's clips send their events, and the Die clip's OnEnemyDied ends a death.
/// Balls hurt it through TakeDamage. At HP 0 it dies: its HP bar goes, the kill, score, coins, soul
/// and drop are counted, and when the death ends it leaves StageManager's list, frees its spawn
/// slot and lets StageManager refill the field (or clear the wave).
/// </summary>
[RequireComponent(typeof(WayFinder))]
public class EnemyBase : MonoBehaviour
{
	/// <summary>
	/// A value indexes debuffResistance.
	/// </summary>
	public enum Debuff
	{
		NONE = -1,
		STUN = 1,
		CHAOS = 2
	}

	private enum Action
	{
		NONE,
		MOVE,
		ATTACK,
		TAUNT,
		SKILL_PREPARE,
		SKILL
	}

	/// <summary>
	/// Height of the enemies, the same as the balls' and bullets' (6).
	/// </summary>
	public static float Y_OFFSET = 6f;

	private const int BOSS_ID = 999;
	private const string BULLET_DIR = "Prefabs/Bullets/";
	private const string GHOST_PREFAB = "VFX_Ghost";
	private const float CRITICAL_RATE = 2f;
	private const float WEAK_POINT_RATE = 1.5f;
	private const float BULLET_HEIGHT = 6f;
	private const float REFILL_DELAY = 1f;
	private const float RESISTANCE_IMMUNE = 1000f;

	// Set by StageManager.CreateEnemy.
	[HideInInspector] public int id = 1;
	[HideInInspector] public int cost = 1;
	[HideInInspector] public string enemyName = string.Empty;
	[HideInInspector] public int wayFinderIndex = 0;
	[HideInInspector] public int slot = -1;
	[HideInInspector] public int level = 1;

	// Per level, read at level - 1.
	public int[] HPMaxTable = new int[] { 30, 40, 50, 60, 70, 80 };
	public int[] minAttackTable = new int[] { 1, 1, 2, 2, 3, 3 };
	public int[] maxAttackTable = new int[] { 2, 2, 3, 3, 4, 4 };
	public int minAttack = 1;
	public int maxAttack = 2;
	/// <summary>
	/// 0 or less at Start means "from HPMaxTable".
	/// </summary>
	public int HP = 0;
	/// <summary>
	/// HP at Start: what the HP bar counts down from, and the score of a kill.
	/// </summary>
	[HideInInspector] public int maxHP;

	public float MoveSpeed = 10f;
	public float RotateSpeed = 360f;
	/// <summary>
	/// Length of an attack; AttackChargeTime counts it down while the attack charges.
	/// </summary>
	public float ATTACK_CHARGE_TIME = 1f;
	[HideInInspector] public float AttackChargeTime = 1f;
	public float tauntTime = 1.5f;
	public float skillTime = 1.5f;

	public int baseCoin = 1;
	public float bulletSpeed = 20f;
	/// <summary>
	/// Bullet prefabs under Resources/Prefabs/Bullets, by the attack event's id.
	/// </summary>
	public string[] bulletPrefabNames = new string[] { "EnemyBullet01" };
	/// <summary>
	/// Bullet of the skill; empty means the skill fires the attack.
	/// </summary>
	public string skillBulletName = string.Empty;
	public int scoreBulletNum = 3;
	public int bulletScore = 10;
	public string dropItemPrefabName = string.Empty;
	/// <summary>
	/// Percent.
	/// </summary>
	public int dropItemProb = 0;
	public Color defaultTintColor = Color.white;
	/// <summary>
	/// Per mille, by Debuff value; 1000 makes the enemy immune.
	/// </summary>
	public float[] debuffResistance = new float[] { 0f, 0f, 0f, 0f };
	/// <summary>
	/// Damage factor of hits on the body; hits on a weak point take WEAK_POINT_RATE instead.
	/// </summary>
	public float bodyDamageRate = 1f;

	[HideInInspector] public bool autoDie = false;
	[HideInInspector] public bool stopFlag = false;
	[HideInInspector] public bool isSkilling = false;
	[HideInInspector] public Debuff debuffType = Debuff.NONE;
	[HideInInspector] public float debuffTimeLeft = 0f;

	protected Transform tr;
	protected Animator animator;
	protected WayFinder wayFinder;
	protected float[] skillParams = new float[0];

	private Action action = Action.NONE;
	private float actionTimeLeft;
	private Vector3 moveDest;
	private Quaternion targetRotation;
	private bool dying = false;
	private bool dead = false;

	public bool IsDying
	{
		get { return dying; }
	}

	/// <summary>
	/// 0 while StageManager has stopped the enemies (stopFlag), else 1.
	/// </summary>
	public float SpeedScale
	{
		get { return stopFlag ? 0f : 1f; }
	}

	void Awake()
	{
		tr = transform;
		wayFinder = GetComponent<WayFinder>();
		if (wayFinder == null)
		{
			wayFinder = gameObject.AddComponent<WayFinder>();
		}
		foreach (Transform child in tr)
		{
			if (child.name == "model")
			{
				animator = child.GetComponent<Animator>();
			}
		}
		targetRotation = tr.rotation;
	}

	void Start()
	{
		if (HP <= 0)
		{
			HP = HPMaxTable[Mathf.Clamp(level - 1, 0, HPMaxTable.Length - 1)];
		}
		maxHP = HP;

		Vector3 home = tr.position;
		StageManager sm = StageManager.Instance;
		if (sm != null && slot >= 0 && slot < sm.currentWave.slots.Count)
		{
			home = new Vector3(sm.currentWave.slots[slot].InitX, tr.position.y, sm.currentWave.slots[slot].InitZ);
		}
		wayFinder.Init(wayFinderIndex, home);

		if (FieldUIManager.Instance != null)
		{
			FieldUIManager.Instance.AddIndicator(this, id == BOSS_ID);
		}
	}

	void Update()
	{
		if (dying)
		{
			return;
		}

		if (debuffTimeLeft > 0f)
		{
			debuffTimeLeft -= Time.deltaTime;
			if (debuffTimeLeft <= 0f)
			{
				debuffTimeLeft = 0f;
				debuffType = Debuff.NONE;
			}
		}

		float dt = Time.deltaTime * SpeedScale;
		tr.rotation = Quaternion.RotateTowards(tr.rotation, targetRotation, RotateSpeed * dt);
		switch (action)
		{
		case Action.NONE:
			break;
		case Action.MOVE:
			tr.position = Vector3.MoveTowards(tr.position, moveDest, MoveSpeed * dt);
			if ((tr.position - moveDest).sqrMagnitude < 0.0001f)
			{
				EndAction();
				OnMoveFinished();
			}
			break;
		case Action.ATTACK:
			AttackChargeTime -= dt;
			if (AttackChargeTime <= 0f)
			{
				FinishTimedAction();
			}
			break;
		default:
			actionTimeLeft -= dt;
			if (actionTimeLeft <= 0f)
			{
				FinishTimedAction();
			}
			break;
		}
	}

	#region AI commands

	public void Taunt()
	{
		StartTimedAction(Action.TAUNT, "Taunt", tauntTime);
	}

	public void RotateToFront()
	{
		targetRotation = Quaternion.LookRotation(Vector3.back);
	}

	public void MoveToDest(Vector3 dest)
	{
		if (dying)
		{
			return;
		}
		dest.y = tr.position.y;
		moveDest = dest;
		Vector3 dir = dest - tr.position;
		if (dir.sqrMagnitude > 0.01f)
		{
			targetRotation = Quaternion.LookRotation(dir);
		}
		action = Action.MOVE;
		PlayState("Move");
	}

	public void MoveToPattern()
	{
		MoveToDest(wayFinder.NextPoint());
	}

	public void LaunchAttack(int attackId)
	{
		if (dying)
		{
			return;
		}
		AttackChargeTime = ATTACK_CHARGE_TIME;
		StartTimedAction(Action.ATTACK, "Attack", ATTACK_CHARGE_TIME);
	}

	public void SkillPrepare()
	{
		StartTimedAction(Action.SKILL_PREPARE, "SkillPrepare", ATTACK_CHARGE_TIME);
	}

	public void Skill()
	{
		StartTimedAction(Action.SKILL, "Skill", skillTime);
	}

	/// <summary>
	/// Stops walking when the other enemy is on the way to the destination.
	/// </summary>
	public void meetObstacle(Collider other)
	{
		if (action != Action.MOVE || other == null)
		{
			return;
		}
		Vector3 toOther = other.transform.position - tr.position;
		Vector3 toDest = moveDest - tr.position;
		toOther.y = 0f;
		toDest.y = 0f;
		if (Vector3.Dot(toOther, toDest) > 0f)
		{
			EndAction();
			OnMoveFinished();
		}
	}

	#endregion

	#region animation events

	/// <summary>
	/// The attack's animation event (AnimeEventReceiver).
	/// </summary>
	public void GenerateAttackBullet(int id)
	{
		if (!dying)
		{
			ShootAttack(id);
		}
	}

	/// <summary>
	/// The skill's animation event (AnimeEventReceiver).
	/// </summary>
	public void UseSkill(int skillId)
	{
		if (!dying)
		{
			CastSkill(skillId);
		}
	}

	/// <summary>
	/// End of the death (the OnEnemyDied animation event).
	/// </summary>
	public void Died()
	{
		if (dead)
		{
			return;
		}
		if (!dying)
		{
			Die(true);
		}
		dead = true;

		StageManager sm = StageManager.Instance;
		if (sm != null)
		{
			sm.EnemyDied(gameObject);
			if (slot >= 0 && slot < sm.currentWave.slots.Count)
			{
				sm.currentWave.slots[slot].Available = true;
			}
			sm.UpdateStage(REFILL_DELAY, false);
		}
		Destroy(gameObject);
	}

	#endregion

	#region damage

	/// <summary>
	/// A hit of damage points. A critical hit doubles it; a weak point (or a bomb) takes
	/// WEAK_POINT_RATE, the body bodyDamageRate. With playEffect (a ball's hit) it sounds, flashes,
	/// and feeds the combo, SP and fever. interrupt stops the current action.
	/// </summary>
	public void TakeDamage(float damage, bool isCritical, Vector3 effectPos, Vector3 hitPos, bool weakpoint = false, bool playEffect = true, bool interrupt = false)
	{
		if (dying)
		{
			return;
		}
		float scaled = damage * (isCritical ? CRITICAL_RATE : 1f) * (weakpoint ? WEAK_POINT_RATE : bodyDamageRate);
		int hit = scaled > 0f ? Mathf.CeilToInt(scaled) : 0;
		HP -= hit;

		StagePlayData playData = Game.instance.stagePlayData;
		playData.addStageDamage(hit);
		if (hit > playData.MaxDamagePerHit)
		{
			playData.MaxDamagePerHit = hit;
		}

		PlayerCtrl player = PlayerCtrl.Instance;
		if (FieldUIManager.Instance != null)
		{
			DamageType type = DamageType.normal;
			if (isCritical)
			{
				type = DamageType.critical;
			}
			else if (interrupt || (player != null && player.IsInSkilling()))
			{
				type = DamageType.skill;
			}
			FieldUIManager.Instance.AddDamageLabel(effectPos, hit, type);
		}

		if (playEffect)
		{
			AudioManager.Instance.PlaySfx("SFX_BattleScene_HitEnemy");
			StartCoroutine(HitFlashCoroutine());
			if (player != null)
			{
				BallCtrl ball = player.getCurrentBall();
				if (ball != null && ball.HitEffect != null && ball.HitEffectCritical != null)
				{
					ball.playHitEffect(effectPos, isCritical);
				}
				player.AddComboAndSkillPoint(true);
			}
			if (FeverIndicator.Instance != null)
			{
				FeverIndicator.Instance.FeverChange(1f);
				FeverIndicator.Instance.resetSafeTime();
			}
		}

		if (HP <= 0)
		{
			HP = 0;
			Die(true);
			return;
		}
		if (interrupt)
		{
			Interrupt();
		}
	}

	public void applyDebuff(Debuff debuff, float seconds)
	{
		int index = (int)debuff;
		if (dying || seconds <= 0f || (index >= 0 && index < debuffResistance.Length && debuffResistance[index] >= RESISTANCE_IMMUNE))
		{
			return;
		}
		bool isNew = debuffType != debuff || debuffTimeLeft <= 0f;
		debuffType = debuff;
		debuffTimeLeft = seconds;
		if (debuff == Debuff.STUN)
		{
			Interrupt();
		}
		if (isNew && FieldUIManager.Instance != null)
		{
			FieldUIManager.Instance.DeployStatusIcon(this, debuff == Debuff.STUN ? EnemyStatus.Stun : EnemyStatus.Chaos);
		}
	}

	public int getAttack()
	{
		return Random.Range(minAttack, maxAttack + 1);
	}

	/// <summary>
	/// Dies at once without reward (an autoDie enemy left alone on the field).
	/// </summary>
	public void ForceToDie()
	{
		Die(false);
	}

	public void DestoryHPBar()
	{
		if (FieldUIManager.Instance != null)
		{
			FieldUIManager.Instance.RemoveRelativeBar(this);
		}
	}

	/// <summary>
	/// Gives back HP, at most to maxHP, with a heal label.
	/// </summary>
	public void Recover(int amount)
	{
		if (dying || amount <= 0)
		{
			return;
		}
		amount = Mathf.Min(amount, maxHP - HP);
		HP += amount;
		if (amount > 0 && FieldUIManager.Instance != null)
		{
			FieldUIManager.Instance.AddHealLabel(tr.position, amount);
		}
	}

	#endregion

	#region parameters

	/// <summary>
	/// The skill's numbers, comma-separated ("6,0.6"): for the poison the slow time and scale,
	/// for the smoke the weak time and scale, for a heal the points and the share of max HP, for
	/// the clones their count.
	/// </summary>
	public void SetSkillPara(string para)
	{
		string[] parts = para.Split(',');
		List<float> values = new List<float>();
		foreach (string part in parts)
		{
			float v;
			if (float.TryParse(part.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v))
			{
				values.Add(v);
			}
		}
		skillParams = values.ToArray();
	}

	public float GetPoisonSlowTime()
	{
		return SkillParam(0, 5f);
	}

	public float GetPoisonSlowScale()
	{
		return SkillParam(1, 0.5f);
	}

	public void resetColor()
	{
		ApplyTint(defaultTintColor, 0f);
	}

	protected float SkillParam(int index, float fallback)
	{
		return index < skillParams.Length ? skillParams[index] : fallback;
	}

	/// <summary>
	/// Fills the level tables: HP from hpBase by hpStep a level, attack from minAtk..maxAtk, one
	/// more every second level.
	/// </summary>
	protected void SetTables(int hpBase, int hpStep, int minAtk, int maxAtk)
	{
		for (int i = 0; i < HPMaxTable.Length; i++)
		{
			HPMaxTable[i] = hpBase + hpStep * i;
			minAttackTable[i] = minAtk + i / 2;
			maxAttackTable[i] = maxAtk + i / 2;
		}
		minAttack = minAtk;
		maxAttack = maxAtk;
	}

	#endregion

	#region what subclasses change

	/// <summary>
	/// The attack: a bullet at the cat.
	/// </summary>
	protected virtual void ShootAttack(int id)
	{
		int index = (id >= 0 && id < bulletPrefabNames.Length) ? id : 0;
		FireBullet(bulletPrefabNames[index]);
	}

	/// <summary>
	/// The skill: the skill bullet, or else the attack.
	/// </summary>
	protected virtual void CastSkill(int skillId)
	{
		if (skillBulletName.Length > 0)
		{
			FireBullet(skillBulletName);
		}
		else
		{
			ShootAttack(skillId);
		}
	}

	/// <summary>
	/// A walk ended (arrived, or stopped by another enemy).
	/// </summary>
	protected virtual void OnMoveFinished()
	{
	}

	#endregion

	#region helpers for subclasses

	/// <summary>
	/// Spawns a bullet (Resources/Prefabs/Bullets/prefabName) from the pool in front of the enemy,
	/// aimed at the cat, and lists it in StageManager.bulletList. Null when there is no such prefab.
	/// </summary>
	protected EnemyBulletBase FireBullet(string prefabName)
	{
		GameObject prefab = LoadManager.LoadPrefab(prefabName, BULLET_DIR);
		if (prefab == null)
		{
			Debug.LogWarning("No bullet prefab " + BULLET_DIR + prefabName);
			return null;
		}
		Vector3 pos = tr.position + tr.forward * 3f;
		pos.y = BULLET_HEIGHT;
		Vector3 dir = PlayerCtrl.Instance.tr.position - pos;
		dir.y = 0f;
		Quaternion rot = dir.sqrMagnitude > 0.01f ? Quaternion.LookRotation(dir) : tr.rotation;

		GameObject obj = prefab.Spawn(pos, rot);
		EnemyBulletBase bullet = obj.GetComponent<EnemyBulletBase>();
		bullet.SetParentEnemy(this);
		if (!StageManager.Instance.bulletList.Contains(obj))
		{
			StageManager.Instance.bulletList.Add(obj);
		}
		return bullet;
	}

	/// <summary>
	/// Hurts the cat directly (beams), with the hit sound and label.
	/// </summary>
	protected void HitPlayer(float damage)
	{
		PlayerCtrl player = PlayerCtrl.Instance;
		if (player == null || player.hp <= 0)
		{
			return;
		}
		Game.instance.shareEnemyName2 = enemyName;
		player.TakeDamage(damage);
		AudioManager.Instance.PlaySfx("SFX_BattleScene_HitEnemy");
		if (FieldUIManager.Instance != null)
		{
			FieldUIManager.Instance.AddDamageLabel(player.tr.position, damage, DamageType.normal);
		}
	}

	/// <summary>
	/// Brings another enemy (Resources/Prefabs/enemy/prefabName) onto the field at pos through
	/// StageManager.CreateEnemy, at this enemy's level and without a slot. It dies by itself once
	/// only summoned enemies are left (autoDie).
	/// </summary>
	protected EnemyBase Summon(string prefabName, Vector3 pos)
	{
		if (LoadManager.LoadEnemyPrefab(prefabName) == null)
		{
			Debug.LogWarning("No enemy prefab " + prefabName);
			return null;
		}
		GameObject obj = StageManager.Instance.CreateEnemy(1, prefabName, pos, Quaternion.LookRotation(Vector3.back), 0,
			(int)WayFinder.WAY_FINDER_TYPE.WAY_FINDER_TYPE_RECT, Mathf.Max(1, level), (int)bulletSpeed, string.Empty, 0);
		EnemyBase summoned = obj.GetComponent<EnemyBase>();
		summoned.autoDie = true;
		return summoned;
	}

	#endregion

	private void StartTimedAction(Action a, string state, float time)
	{
		if (dying)
		{
			return;
		}
		action = a;
		actionTimeLeft = time;
		PlayState(state);
	}

	private void FinishTimedAction()
	{
		Action done = action;
		EndAction();
		if (done == Action.SKILL)
		{
			isSkilling = false;
		}
	}

	private void EndAction()
	{
		action = Action.NONE;
		PlayState("Idle");
	}

	private void Interrupt()
	{
		if (action == Action.SKILL || action == Action.SKILL_PREPARE)
		{
			isSkilling = false;
		}
		if (action != Action.NONE)
		{
			EndAction();
		}
	}

	private void PlayState(string state)
	{
		if (animator != null)
		{
			animator.Play(state);
		}
	}

	/// <summary>
	/// Starts the death: no more hits or actions, the HP bar goes, rewards are counted, and the
	/// countdown pauses if the field is now clear.
	/// </summary>
	private void Die(bool reward)
	{
		if (dying)
		{
			return;
		}
		dying = true;
		HP = 0;
		action = Action.NONE;
		isSkilling = false;

		CapsuleCollider body = GetComponent<CapsuleCollider>();
		if (body != null)
		{
			body.enabled = false;
		}
		EnemyAIBase ai = GetComponent<EnemyAIBase>();
		if (ai != null)
		{
			ai.enabled = false;
		}
		if (animator != null)
		{
			animator.SetBool("IsDying", true);
			animator.Play("Die");
		}
		DestoryHPBar();
		if (reward)
		{
			GiveRewards();
		}
		if (StageManager.Instance != null)
		{
			StageManager.Instance.CheckWinAndPauseCountDown();
		}
	}

	private void GiveRewards()
	{
		Vector3 pos = tr.position;
		StagePlayData playData = Game.instance.stagePlayData;
		if (StageManager.Instance != null && StageManager.Instance.waveLogData != null)
		{
			StageManager.Instance.waveLogData.enemyKilledCnt++;
		}
		int killed;
		playData.stageEnemyCount.TryGetValue(enemyName, out killed);
		playData.stageEnemyCount[enemyName] = killed + 1;

		playData.addStageScore(maxHP);
		if (ScoreIndicator.Instance != null)
		{
			ScoreIndicator.Instance.addTargetScore(maxHP);
		}
		if (baseCoin > 0)
		{
			playData.addStageCoin(baseCoin);
			if (CoinIndicator.Instance != null)
			{
				CoinIndicator.Instance.AddTargetNumber(baseCoin);
			}
		}

		DropItemManager drops = DropItemManager.instance;
		if (drops != null)
		{
			if (dropItemPrefabName.Length > 0)
			{
				drops.CreateDropItemByNameAndPos(dropItemPrefabName, dropItemProb / 100f, pos);
			}
			else if (Game.instance.ActiveStageId == StageAccessor.ENDLESS_STAGE_ID)
			{
				drops.CreateEndlessDropItemByPos(pos);
			}
		}

		// The ghost flies to the cat and gives it the soul; without its prefab the soul comes at once.
		GameObject ghost = LoadManager.LoadVFXPrefab(GHOST_PREFAB);
		if (ghost != null)
		{
			Instantiate(ghost, pos, Quaternion.identity);
		}
		else if (PlayerCtrl.Instance != null)
		{
			PlayerCtrl.Instance.GetSoul();
		}

		if (Game.instance.ActiveStageId == StageAccessor.STAFF_STAGE_ID && FieldUIManager.Instance != null)
		{
			FieldUIManager.Instance.AddStaffLabel(pos, enemyName);
		}
	}

	private IEnumerator HitFlashCoroutine()
	{
		ApplyTint(Color.red, 0.5f);
		yield return new WaitForSeconds(0.1f);
		resetColor();
	}

	private void ApplyTint(Color color, float degree)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			foreach (Material m in r.materials)
			{
				m.SetColor("_TintColor", color);
				m.SetFloat("_TintDegree", degree);
			}
		}
	}
}
