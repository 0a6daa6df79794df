/*
 * Runs one battle stage as a scene singleton. It loads stage JSON into a queue of waves, where
 * each wave holds spawn slots and per-row enemy queues, then spawns enemies into free slots
 * through delayed coroutines. When the field and the queues are empty, it moves to the next wave
 * or ends the stage. It also handles time-outs, deaths, revives, added time and the switch to the
 * result scene. The endless stage may start at a jump level or a saved wave, and makes random
 * waves from slot groups and a weighted enemy pool. UpdateStage is the central step, and it shares
 * enemyList, the creation counters and stopCreateEnemyFlag with the spawning and wave-clear
 * coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;
using System;

public partial class StageManager : MonoBehaviour
{
	/// <summary>
	/// 1-based wave number. InitStage sets it to 1, RefactorEndlessStage may replace it from a jump
	/// level or saved data, and waveClearCoroutine raises it after each endless wave. It drives
	/// random-wave difficulty, tutorials, the background choice and the score sent at the end.
	/// </summary>
	public int waveCnt = 1;
	public GameObject itemHypercube;
	/// <summary>
	/// Enemy GameObjects on the field. CreateEnemy adds them, while EnemyDied and ClearAllEnemies
	/// remove them. Its counts decide when a wave is clear.
	/// </summary>
	public ArrayList enemyList = new ArrayList();
	/// <summary>
	/// Enemy bullets. This class only walks, damages, freezes or clears this list, and it skips
	/// entries whose object is gone.
	/// </summary>
	public ArrayList bulletList = new ArrayList();

	/// <summary>
	/// When true, UpdateStage and CheckWinAndPauseCountDown return at once, so nothing spawns and
	/// no wave advances.
	/// </summary>
	public bool testMode = false;

	/// <summary>
	/// Placeholder with Order 0. UpdateStage reads Order 0 as "no wave started yet" and replaces it
	/// with the first queued wave. Reset puts a fresh placeholder back.
	/// </summary>
	public WaveDTO currentWave = new WaveDTO(0,0,0,0,0,0);
	/// <summary>
	/// Waves in JSON load order. The non-endless path takes them in that order without checking
	/// Order, and the endless path drops entries whose Order is below waveCnt.
	/// </summary>
	public Queue<WaveDTO> waveWaitingQueue = new Queue<WaveDTO>();

	/// <summary>
	/// Scale for getTimeBonus and getRallyBonus. At 1, an instant, swipe-free clear earns a bonus
	/// equal to the full score.
	/// </summary>
	public float maxTimeBonusRat = 1f;
	public float maxRallyBonusRat = 1f;
	
	/// <summary>
	/// Capacity per endless wave, indexed by waveCnt - 1, with the last entry used past the end:
	/// wave 3 gives 13 and wave 20 gives 15.
	/// </summary>
	public int[] endlessWaveCapacity = new int[]{10, 12, 13, 13, 14, 15};
	/// <summary>
	/// GenerateRandomEnemy indexes these by waveCnt while it is below the array length, else it
	/// uses the last entries. Random.Range on ints excludes the maximum, so min 1 and max 3 give
	/// level 1 or 2.
	/// </summary>
	public int[] endlessWaveLevelMin = new int[]{1, 1, 1, 1, 1, 1};
	public int[] endlessWaveLevelMax = new int[]{3, 3, 3, 3, 3, 3};
	
	public int[] endlessSpeedLevel = new int[]{100, 110, 120, 130, 140, 150};
	public float[] endlessSizeLevel = new float[]{1f, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f};
	public float[] endlessAbsorbLevel = new float[]{3f, 4f, 5f, 6f, 7f, 8f};
	public int[] endlessAtkPlus = new int[]{3, 6, 9, 12, 15, 18};
	public float[] endlessCritical = new float[]{0f, 0.1f, 0.2f, 0.27f, 0.34f, 0.4f};
	
	
	/// <summary>
	/// Indexed by the boxObstacle "texture_type" in CreateBoxObstacle. Only types 0 and 1 are in
	/// range.
	/// </summary>
	protected static string[] ObstacleFrefabName = new string[] {"WhiteObstacle","WhiteObstacle"};
	/// <summary>
	/// Joined with bgIndex to form names such as "Background_2", "bgm_battle_2" and "bgm_fever_2".
	/// </summary>
	protected static string bgName = "Background_";
	protected static string bgmName = "bgm_battle_";
	protected static string feverBgmName = "bgm_fever_";
	protected GameObject bg;
	/// <summary>
	/// Starts at 0. NextBgAndBgm maps it into 1..3 before it loads a background.
	/// </summary>
	public int bgIndex = 0;
	/// <summary>
	/// Set by HyperCubeGot and cleared when an endless wave is cleared.
	/// </summary>
	protected bool itemGetFlag;
	/// <summary>
	/// The first StageManager to run Awake. Later instances leave it unchanged.
	/// </summary>
	protected static StageManager _instance;
	public static StageManager Instance
	{
		get
		{
			return _instance;
		}
	}
	
	/// <summary>
	/// True while a CreateEnemyCoroutine is pending. The wave-clear checks need it false, and
	/// StopCreateEnemy forces it false at once.
	/// </summary>
	protected bool isCreatingEnemy = false;
	// Enemies taken from the queue and not yet on the field (their CreateEnemyCoroutine runs).
	int creatingEnemyCount = 0;

	/// <summary>
	/// Set in Win when an ANTONG-type stage is cleared for the first time.
	/// </summary>
	public bool isPlayComic;

	/// <summary>
	/// Remaining revive and add-time budgets, 100 by default. Lose and OnTimeOut count them down,
	/// OnTimeOut zeroes both when time runs out for good, and ShowResultScene restores both to 100.
	/// </summary>
	public int continueTimeLeft = 100;
	public int addTimeLeft = 100;
	public int tianTiContinueTimeLeft = 100;
	public int tianTiAddTimeLeft = 100;
	
	/// <summary>
	/// Source of waves, star lines, rally and time limits, group id and the endless pools.
	/// InitStage replaces it with config data for the endless stage.
	/// </summary>
	protected JSONObject stageJson;
	
	/// <summary>
	/// Number of queued enemies when the current wave began. waveEnemyLeft is refreshed from
	/// GetWaveEnemyLeft.
	/// </summary>
	public int waveTotalEnemyCount = 0;
    public int waveEnemyLeft = 0;     //场上的敌人和队列临死的敌人
	
	protected StageAccessor stageAccessor = new StageAccessor();
	/// <summary>
	/// Per-wave statistics. SaveWaveLog writes them and then resets them for the next wave.
	/// </summary>
	public WaveLogData waveLogData;
	/// <summary>
	/// When set, pending CreateEnemyCoroutine calls drop their enemy. waveClearCoroutine clears it
	/// before the next wave's UpdateStage unless the wave ended in a milestone win.
	/// </summary>
	bool stopCreateEnemyFlag = false;

	/// <summary>
	/// 60 s for a normal wave, 90 s for a boss wave and 300 s in the TIANTI stage. It is set only
	/// on UpdateStage calls with isStart.
	/// </summary>
	private float waveTimeLimit;

	private int maxContinueTimes;
	
	/// <summary>
	/// Indexed by TutorialType SKILL and SWITCH. Each reminder is shown at most 3 times per stage.
	/// </summary>
	protected int[] remindCount = new int[]{0, 0};   //return、skill提示引导的提示次数
	
	/// <summary>
	/// Filled by DiscoverAffectedMissions and passed to missionManager in Win.
	/// </summary>
	public List<MissionDTO> affectedMission= new List<MissionDTO>();
	public MissionManager missionManager = new MissionManager();

	/// <summary>
	/// Seconds summed in Update and reset every 10 s.
	/// </summary>
	float adRefreshTimer = 0f;

	/// <summary>
	/// True from the start of a boss-wave animation until its ShowBossIndicator callback runs.
	/// </summary>
	public bool showingWaveIndicator = false;
	/// <summary>
	/// Last spawned enemy whose id is 999. It keeps that value until a later id-999 enemy replaces
	/// it.
	/// </summary>
	EnemyBase bossEnemy = null;

	/// <summary>
	/// Set in waveClearCoroutine when an endless milestone wave ends while the player has not
	/// paused. That case skips choosing the next wave, keeps stopCreateEnemyFlag set and makes
	/// ResetBall return early.
	/// </summary>
	bool isWin = false;

	public bool AddTimeByAd;
	public bool ReviveVyAd;
	
	/// <summary>
	/// Keeps the first instance as the singleton and leaves any later one out of Instance.
	/// </summary>
	private void Awake()
	{
		if(!_instance)
		{
			_instance = this;
		}
	}

	/// <summary>
	/// Has no effect in the TIANTI stage, so spawning continues there. Elsewhere pending coroutines
	/// drop their enemies, but creatingEnemyCount stays as it is until each coroutine exits.
	/// </summary>
	public void StopCreateEnemy(){
		if (Game.instance.ActiveStageId == StageAccessor.TIANTI_STAGE_ID) return;
		stopCreateEnemyFlag = true;
		isCreatingEnemy = false;
	}
	
	// Use this for initialization
	void Start ()
	{
		// The store is initialised only when it is not yet, so reloading the scene does not repeat
		// it.
		if (!SoomlaStore.Initialized)
		{
			SoomlaStore.Initialize(new ShopItemAssets());		
		}
		
		maxContinueTimes = continueTimeLeft;
		waveLogData = new WaveLogData();
		waveLogData.ResetWaveLogData();
		// InitStage must run before NextBgAndBgm: RefactorEndlessStage reads jumpLevel to set
		// waveCnt, and NextBgAndBgm then resets jumpLevel to 1 and picks the background from the
		// resulting wave.
		InitStage();
		NextBgAndBgm();
		Game.instance.isFirstTime = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Asks the SDK helper about ad availability every 10 s, but only in GameScene. The timer
		// restarts at 0 and drops any overshoot.
		if(Application.loadedLevelName == "GameScene")
		{
			//刷新广告
			adRefreshTimer += Time.deltaTime;
			if(adRefreshTimer > 10)
			{
				adRefreshTimer = 0f;
				PeldaraSDKHelper.CouldShowAd();
			}
		}
	}
	
	/// <summary>
	/// Assigned to TimeIndicator.onTimeEnd at each wave start. Nothing happens after a win or game
	/// over. Otherwise it freezes time and stops the replay. With add-time budget left it saves
	/// endless player data at the current HP and shows the popup for more time. Without it, it
	/// marks TIME_OUT, zeroes both budgets and freezes enemies, bullets and balls.
	/// </summary>
	public virtual void OnTimeOut() {
		if (MainGameCtrl.instance.state == MainGameCtrl.GAME_STATE.NEW_WIN ||
			MainGameCtrl.instance.state == MainGameCtrl.GAME_STATE.OVER) {
			return;
		}
		Time.timeScale = 0;
		ReplayCtrl.instance.StopRecord();
		if(CanAddTime ())
		{
			// The budget drops only when the user has no time-revive items.
			if(Game.instance.getUserTimeReviveCount() <= 0)
			{
				addTimeLeft--;
			}
			Game.instance.SaveEndlessPlayerData(PlayerCtrl.Instance.hp);
			FieldUIManager.Instance.ShowResultPopup(false, true);
		}
		else
		{
			// Zeroing both budgets makes CanRevive and CanAddTime false from here on.
			continueTimeLeft = 0;
			MainGameCtrl.instance.state = MainGameCtrl.GAME_STATE.TIME_OUT;
			addTimeLeft = 0;
			Instance.StopEnemyAndBullet();
			Game.instance.RemoveTempData();	
		}
	}

	/// <summary>
	/// Checks only rows that some slot of currentWave accepts. Rows no slot accepts are ignored
	/// here, although UpdateStage can still draw from them and GetEnemyCountInQueue counts them. A
	/// wave with no slots counts as empty.
	/// </summary>
	protected bool isWaitingQueueEmpty()
	{
		foreach (SlotDTO slot in currentWave.slots)
		{
			if (!currentWave.queueTable.ContainsKey(slot.AcceptRow))
			{
				continue;
			}
			Queue<EnemyDTO> enemies = currentWave.queueTable[slot.AcceptRow];
			if (enemies.Count > 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 场上所有敌人死后如果队列为空,暂停倒计时
	/// </summary>
	public void CheckWinAndPauseCountDown()
	{
		// The STAFF and TIANTI stages never pause the countdown through this path.
		if (Game.instance.ActiveStageId == StageAccessor.STAFF_STAGE_ID || Game.instance.ActiveStageId == StageAccessor.TIANTI_STAGE_ID) return;

		if (MainGameCtrl.instance.state != MainGameCtrl.GAME_STATE.PLAYING && MainGameCtrl.instance.state != MainGameCtrl.GAME_STATE.READY)
		{
			return;
		}
		if (testMode)
		{
			return;
		}
		// Dying and auto-die enemies are left out, so a field holding only those already counts as
		// empty here. UpdateStage's own check counts them.
		if (GetEnemyListNum(false, false) == 0 && isWaitingQueueEmpty() && !isCreatingEnemy)
		{
			// Pauses only when a real wave is running and more waves follow or the stage is
			// endless. The last wave of a normal stage keeps the clock running.
			if (currentWave.Order != 0 && (waveWaitingQueue.Count > 0 || Game.instance.ActiveStageId == StageAccessor.ENDLESS_STAGE_ID))
			{
				StopCreateEnemy();
				if (Game.instance.ActiveStageId != StageAccessor.STAFF_STAGE_ID && Game.instance.ActiveStageId != StageAccessor.TIANTI_STAGE_ID)
				{
					TimeIndicator.Instance.PauseCountDown();
				}
			}
		}
	}
	
    /// <summary>
    /// Callback at the end of the boss-wave animation. It clears the flag and adds a boss indicator
    /// only when a boss has been spawned.
    /// </summary>
    void ShowBossIndicator(){
		showingWaveIndicator = false;
		if (bossEnemy != null){
			FieldUIManager.Instance.AddBossIndicator(bossEnemy);
		}
    }

	/// <summary>
	/// The main spawn-and-advance step, run only in PLAYING or READY. When nothing is on the field,
	/// queued or being created, it starts the first wave, wins a finished normal stage, or switches
	/// to READY and starts waveClearCoroutine, which calls back here with isStart. It then fills
	/// every available slot with one enemy.
	/// </summary>
	public void UpdateStage(float createEnemyDelay, bool isStart = false)
	{
		if (MainGameCtrl.instance.state != MainGameCtrl.GAME_STATE.PLAYING && MainGameCtrl.instance.state != MainGameCtrl.GAME_STATE.READY) return;
		if (testMode) return;
		
		// Includes enemies still between queue and field, so the indicator counts them as left.
		waveEnemyLeft = GetWaveEnemyLeft();
		EndlessWaveIndicator.Instance.UpdateUI(); //场上敌人数发生改变
		
		//场上敌人全灭 队列里敌人全刷完 刷下一波
		CheckAutoDieEnemies();
		// This count includes auto-die and dying enemies. CheckAutoDieEnemies has just forced
		// auto-die ones to die when only they remained.
		if (GetEnemyListNum(true) == 0 && isWaitingQueueEmpty() && !isCreatingEnemy)
		{
			// Dequeue throws when waveWaitingQueue is empty, so the stage must load at least one
			// wave.
			if (currentWave.Order == 0)
			{
				currentWave = waveWaitingQueue.Dequeue();
				if (currentWave.Type == (int)WaveType.bossWave) {
					// A waveCnt of 0 or less is shown as wave 1.
					WaveIndicator.Instance.PlayWaveAniamtion(WaveType.bossWave, (waveCnt <= 0) ? 1 : waveCnt, ShowBossIndicator);
					showingWaveIndicator = true;
				} else if (currentWave.Type == (int)WaveType.normalWave) {
					WaveIndicator.Instance.PlayWaveAniamtion(WaveType.normalWave, (waveCnt <= 0) ? 1 : waveCnt, null);
				}

				// Taken right after the dequeue and before any spawn, so it is the full size of
				// the wave.
				waveTotalEnemyCount = GetEnemyCountInQueue();
				waveEnemyLeft = waveTotalEnemyCount;
				EndlessWaveIndicator.Instance.UpdateUI();
			}
			else if (waveWaitingQueue.Count == 0 && Game.instance.ActiveStageId != StageAccessor.ENDLESS_STAGE_ID)
			{
				allWavesClear();
			}
			else
			{
				// READY keeps UpdateStage willing to run between waves. The next enemy to arrive
				// in CreateEnemyCoroutine switches the state back to PLAYING.
				MainGameCtrl.instance.state = MainGameCtrl.GAME_STATE.READY;
				if (Game.instance.ActiveStageId != StageAccessor.STAFF_STAGE_ID && Game.instance.ActiveStageId != StageAccessor.TIANTI_STAGE_ID)
				{
					// Makes stray pending spawns drop out. waveClearCoroutine clears the flag
					// before it starts the next wave.
					StopCreateEnemy();
				}
				StartCoroutine(waveClearCoroutine());
				if (Game.instance.ActiveStageId != StageAccessor.STAFF_STAGE_ID && Game.instance.ActiveStageId != StageAccessor.TIANTI_STAGE_ID)
				{
					TimeIndicator.Instance.PauseCountDown();
				}
			}
		}

		// Only waveClearCoroutine passes isStart, so the countdown is set once per wave.
		if (isStart)
		{
			// The STAFF stage gets no countdown here.
			if (Game.instance.ActiveStageId != StageAccessor.STAFF_STAGE_ID)
			{
				ResultBanner.Instance.Hide();
				if (currentWave.Type == (int)WaveType.normalWave)
				{
					// The TIANTI value below overrides both types. A wave of any other type keeps
					// the previous limit, which starts at 0.
					waveTimeLimit = 60.0f;
				}
				else if (currentWave.Type == (int)WaveType.bossWave)
				{
					waveTimeLimit = 90.0f;
				}

				if (Game.instance.ActiveStageId == StageAccessor.TIANTI_STAGE_ID)
				{
					waveTimeLimit = 300.0f;
				}
				
				TimeIndicator.Instance.SetCountDown(waveTimeLimit);
				TimeIndicator.Instance.StartCountDown();
				// Reassigned at each wave start, so the latest wave's handler is used.
				TimeIndicator.Instance.onTimeEnd = OnTimeOut;	
			}
		}
		
		// Taps are enabled only when the wave has at least one slot.
		if (currentWave.slots.Count > 0) MainGameCtrl.instance.SetTapEnable(true);
		
		for (int i = 0; i < currentWave.slots.Count; i++)
		{
			if (currentWave.queueTable.ContainsKey(currentWave.slots[i].AcceptRow))
			{
				Queue<EnemyDTO> enemies = currentWave.queueTable[currentWave.slots[i].AcceptRow];
				// Available is cleared when the spawn starts, so one call never sends two enemies
				// into the same slot. Freeing slots happens outside this class.
				if (currentWave.slots[i].Available && enemies.Count > 0)
				{
					EnemyDTO enemyDto = enemies.Dequeue();
					StartCoroutine(CreateEnemyCoroutine(createEnemyDelay, enemyDto, i, 0.5f));
					currentWave.slots[i].Available = false;
					continue;
				}
			}
			// When the slot's own row is missing or empty, it takes the head of the first
			// non-empty row in Keys order. For example, slots accepting rows 1 and 2 with table
			// {1:[A,B]} give A to slot 0 and B to slot 1.
			foreach (int key in currentWave.queueTable.Keys)
			{
				Queue<EnemyDTO> enemies = currentWave.queueTable[key];
				if (currentWave.slots[i].Available && enemies.Count > 0)
				{
					EnemyDTO enemyDto = enemies.Dequeue();
					StartCoroutine(CreateEnemyCoroutine(createEnemyDelay, enemyDto, i, 0.5f));
					currentWave.slots[i].Available = false;
					break;
				}
			}
		}
	}
		
	
	/// <summary>
	/// Runs when the queues are empty, nothing is being created and only auto-die enemies remain.
	/// GetEnemyListNum() excludes auto-die but counts dying enemies. It forces each auto-die enemy
	/// to die so they cannot hold up the wave clear. The backward loop keeps indexes valid if
	/// entries are removed meanwhile.
	/// </summary>
	private void CheckAutoDieEnemies()
	{
		if (isWaitingQueueEmpty() && !isCreatingEnemy && GetEnemyListNum() == 0) {
			for (int i = enemyList.Count - 1; i >= 0; i--) {
				GameObject obj = enemyList[i] as GameObject;
				if (obj.GetComponent<EnemyBase>().autoDie) {
					obj.GetComponent<EnemyBase>().ForceToDie();
				}
			}
		}
	}

	/// <summary>
	/// Waits time - vfxDelay, shows the spawn effect at the slot, waits vfxDelay, then builds the
	/// enemy from slot and DTO data. For example, time 2 puts the effect at 1.5 s and the enemy at
	/// 2.0 s.
	/// </summary>
	IEnumerator CreateEnemyCoroutine(float time, EnemyDTO enemyDTO, int i, float vfxDelay = 0.5f)
	{
		// The enemy counts as being created from the moment it leaves the queue until it is on the
		// field, so the wave-clear checks do not treat the field as empty meanwhile.
		creatingEnemyCount++;
		isCreatingEnemy = true;
		yield return new WaitForSeconds(time-vfxDelay);
		if (stopCreateEnemyFlag) 
		{
			// Drops this coroutine from the shared count. isCreatingEnemy stays true while other
			// spawns are pending.
			isCreatingEnemy = --creatingEnemyCount > 0;
			yield break;
		}

		Vector3 initPos = new Vector3(currentWave.slots[i].InitX, EnemyBase.Y_OFFSET, currentWave.slots[i].InitZ);
		// Chicks start at x = -50 with no spawn effect.
		if (enemyDTO.PrefabName.Contains("enemyChick"))
		{
			initPos = new Vector3(-50, initPos.y, initPos.z);
		}
		else
		{
			GameObject effectPrefab = LoadManager.LoadVFXPrefab(enemyDTO.EffectPrefabName);
			// The effect sits 5 units below enemy height and 12 units lower on z, turned -90
			// degrees about X.
			effectPrefab.Spawn(new Vector3(initPos.x, EnemyBase.Y_OFFSET - 5f, initPos.z - 12), Quaternion.Euler(-90, 0, 0));
		}
	
		yield return new WaitForSeconds(vfxDelay);

		// The count drops before the state change, so the next clear check does not see this enemy
		// as in flight.
		isCreatingEnemy = --creatingEnemyCount > 0;

		// An arriving enemy returns READY to PLAYING but never leaves OVER.
		if (MainGameCtrl.instance.state != MainGameCtrl.GAME_STATE.OVER) {
			MainGameCtrl.instance.state = MainGameCtrl.GAME_STATE.PLAYING;
		}

		// Catches a stop issued during the effect wait. Unlike the first check, this one forces
		// isCreatingEnemy false even if other spawns are pending.
		if (stopCreateEnemyFlag) 
		{
			isCreatingEnemy = false;
			yield break;
		}

		GameObject enemyObj = CreateEnemy(
			enemyDTO.Id, 
			enemyDTO.PrefabName, 
			initPos,
			Quaternion.LookRotation(new Vector3(0, 0, -1)),
			enemyDTO.Cost,
			currentWave.slots[i].WayFinder,
			enemyDTO.Level,
			enemyDTO.BulletSpeed,
			enemyDTO.DropItemPrefabName,
			enemyDTO.DropItemProb,
			currentWave.slots[i].Trackx,
			currentWave.slots[i].Trackz,
			i,
			enemyDTO.Attack,
			enemyDTO.MoveSpeed,
			enemyDTO.RotateSpeed,
			enemyDTO.Hp,
			enemyDTO.ChargeTime,
			enemyDTO.AttackProb,
			enemyDTO.MoveProb,
			enemyDTO.TauntProb,
			enemyDTO.SkillProb,
			enemyDTO.SkillPara,
			enemyDTO.Coin
		);
		// Id 999 marks the enemy used for the boss indicator.
		if (enemyObj.GetComponent<EnemyBase>().id == 999){
			bossEnemy = enemyObj.GetComponent<EnemyBase>();
		}
	}
	
	/// <summary>
	/// Sums the cost of every enemy on the field. An empty field gives 0.
	/// </summary>
	protected int getCurrentTotalCost()
	{
		int totalCost = 0;
		foreach (GameObject enemy in enemyList)
		{
			EnemyBase eb = enemy.GetComponent<EnemyBase>();
			totalCost += eb.cost;
		}
		return totalCost;
	}
	
	/// <summary>
	/// wave完成,进入下一wave
	/// </summary>
	/// <returns>The clear coroutine.</returns>
	protected virtual IEnumerator waveClearCoroutine()
	{
		yield return new WaitForSeconds(1.0f);
		
		isWin = false;
		// Re-checked because enemies may appear during the wait. If the field is not clear, it
		// skips straight to the restart.
		if (isWaitingQueueEmpty() && GetEnemyListNum(true) == 0)
		{
			if (Game.instance.ActiveStageId == StageAccessor.ENDLESS_STAGE_ID)
			{
				itemGetFlag = false;
				// In the endless stage stageCleared holds the best wave per cat. A new best sets
				// the high-score flag and sends an achievement notice.
				if (waveCnt > Game.instance.playerData.stageCleared[Game.instance.playerData.catId])
				{
					Game.instance.isHighScore = true;
					NotificationCtrl.Instance.AddAchiveNotification(Game.instance.playerData.stageCleared[Game.instance.playerData.catId], waveCnt);
					Game.instance.playerData.stageCleared[Game.instance.playerData.catId] = waveCnt;
					PeldaraSDKHelper.SetPlayerLevel(waveCnt);
				}
				
				// waveCnt now names the next wave: clearing wave 3 makes it 4.
				++waveCnt;
				if (waveCnt > Game.instance.playerData.stageUnlocked[Game.instance.playerData.catId])
				{
					Game.instance.playerData.stageUnlocked[Game.instance.playerData.catId] = waveCnt;
				}

				PlayerCtrl.Instance.CallBackBall();
				MainGameCtrl.instance.SetTapEnable(false);

				// Matches waves such as 4, 7, 11, 14 up to 51. Skill and switch reminders are
				// tried in that order and at most one is shown.
				if (waveCnt % 10 == 4 || waveCnt % 10 == 7 || waveCnt % 10 == 1)
				{
					if (waveCnt < 52)
					{
						if(NeedRemindSkillTutorial())
						{
							Transform playerTr = PlayerCtrl.Instance.tr;
							Vector3 pos = new Vector3(playerTr.position.x, playerTr.position.y, playerTr.position.z + 10);
							Vector2 pos2d = (Vector2)Camera.main.WorldToScreenPoint(pos);
							TutorialManager.Instance.ShowRemindSkillTutorial(pos2d);
						}
						else if(NeedRemindSwitchTutorial())
						{
							TutorialManager.Instance.ShowRemindSwitchTutorial();
						}
						yield return new WaitForSeconds(0.3f);
						// The milestone counts as a win only when the player did not pause during
						// the 0.3 s wait. The pause flag is cleared either way.
						if (!Game.instance.stagePlayData.isUserPausingGame)
						{
							isWin = true;
						}
						Game.instance.stagePlayData.isUserPausingGame = false;
						// HandleWin sets NEW_WIN in its first frame unless the state is TIME_OUT,
						// so the UpdateStage call at the end of this coroutine returns at once.
						HandleWaveMap();
					}
				}

				yield return new WaitForSeconds(1.0f);

				//判断是否为winwave, 如果不是则设置下一个wave
				if (!isWin) {
					//clean waitingqueue in case of long delay
					WaveDTO queueTop = null;
					// For non-win waves, the next wave is taken from the queue only when its Order
					// equals waveCnt.
					if (this.waveWaitingQueue.Count > 0)
					{
						queueTop = (WaveDTO)this.waveWaitingQueue.Peek();
					}
					// -1 when the queue is empty, which stops the loop below.
					int order = -1;
					if (queueTop != null)
					{
						order = queueTop.Order;
					}
					// Drops queued waves ordered below waveCnt: with waveCnt 5 and orders 3, 5, 8,
					// it removes 3 and stops at 5. If the queue empties, queueTop keeps the last
					// removed wave, whose Order is below waveCnt, so a random wave is made.
					while (order < this.waveCnt && this.waveWaitingQueue.Count > 0)						
					{
						this.waveWaitingQueue.Dequeue();
						if (this.waveWaitingQueue.Count > 0)
						{
							queueTop = (WaveDTO)this.waveWaitingQueue.Peek();
							order = queueTop.Order;
						}
					}
					
					// The match must be exact: with a top Order of 8 and waveCnt 5, wave 5 is
					// random and the queued wave 8 waits.
					if (queueTop != null && queueTop.Order == this.waveCnt)
					{
						currentWave = waveWaitingQueue.Dequeue();
						if (currentWave.Type == (int)WaveType.bossWave) {
							WaveIndicator.Instance.PlayWaveAniamtion(WaveType.bossWave, waveCnt, ShowBossIndicator);
							showingWaveIndicator = true;
						} else if (currentWave.Type == (int)WaveType.normalWave) {
							WaveIndicator.Instance.PlayWaveAniamtion(WaveType.normalWave, waveCnt, null);
						}
					}
					else
					{
						currentWave = GenerateRandomWave();
						if (currentWave.Type == (int)WaveType.bossWave) {
							WaveIndicator.Instance.PlayWaveAniamtion(WaveType.bossWave, waveCnt, ShowBossIndicator);
							showingWaveIndicator = true;
						} else if (currentWave.Type == (int)WaveType.normalWave) {
							WaveIndicator.Instance.PlayWaveAniamtion(WaveType.normalWave, waveCnt, null);
						}
					}

					// Saves the chosen wave and its number. RefactorEndlessStage reads them back
					// to resume.
					Game.instance.SaveEndlessStageData(currentWave, waveCnt);
				}				
			}
			else
			{
				// UpdateStage reaches this coroutine in a normal stage only with waves still
				// queued, so this Dequeue has one to take.
				currentWave = waveWaitingQueue.Dequeue();
			}

			// Both share names take the head of the first non-empty row.
			if (!isWin) {
				//remember last wave's enemies for share
				foreach (int key in currentWave.queueTable.Keys)
				{
					Queue<EnemyDTO> enemies = currentWave.queueTable[key];
					if (enemies.Count > 0)
					{
						Game.instance.shareEnemyName1 = enemies.Peek().PrefabName;
						Game.instance.shareEnemyName2 = enemies.Peek().PrefabName;
						break;
					}
				}
			}

			// Reads the kill count before SaveWaveLog resets waveLogData.
			AchievementManager.Instance.AddAchiveCnt("enemy_cnt", waveLogData.enemyKilledCnt);
			SaveWaveLog(WaveLogData.ResultCode.Win);

			// Sizes the wave that is about to start. After a milestone win currentWave is
			// unchanged, so this counts that old wave.
			waveTotalEnemyCount = GetEnemyCountInQueue();
			waveEnemyLeft = waveTotalEnemyCount;
			if (!isWin) {
				EndlessWaveIndicator.Instance.UpdateUI();
			}
		}
		// Between endless waves this adds up to about 4 s, plus 0.3 s at milestone waves.
		yield return new WaitForSeconds(2.0f);

		// After a milestone win the stop flag stays set, so stray spawns keep dropping out.
		if (!isWin) {
			stopCreateEnemyFlag = false;
		}


		EventLog.StartLevel(waveCnt.ToString());
		UpdateStage(0.0f, true);		
	}

	/// <summary>
	/// 记录当前Wave的log
	/// </summary>
	public void SaveWaveLog(WaveLogData.ResultCode resultCode)
	{
		//更新数据
		waveLogData.resultCode = resultCode;
		waveLogData.catId = Game.instance.playerData.catId;
		waveLogData.playCnt = Game.instance.playerData.playCount;
		// A win logs the wave just cleared: after clearing wave 7 waveCnt is 8 and 7 is logged.
		// Other results log waveCnt as it is.
		int waveNumber = resultCode == WaveLogData.ResultCode.Win ? waveCnt - 1 : waveCnt;
		waveLogData.waveCnt = waveNumber;
		waveLogData.hp = PlayerCtrl.Instance.hp;
		waveLogData.sp = PlayerCtrl.Instance.sp;
		waveLogData.SaveWaveLogData();
		waveLogData.ResetWaveLogData();

		switch(resultCode)
		{
			case WaveLogData.ResultCode.Win:
				EventLog.FinishLevel(waveNumber.ToString());
				break;
			case WaveLogData.ResultCode.Lose:
				EventLog.FailLevel(waveNumber.ToString(), EventLog.WaveResultCause.Lose.ToString());
				break;
			case WaveLogData.ResultCode.TimeOut:
				EventLog.FailLevel(waveNumber.ToString(), EventLog.WaveResultCause.Timeout.ToString());
				break;
			case WaveLogData.ResultCode.ForceQuit:
				EventLog.FailLevel(waveNumber.ToString(), EventLog.WaveResultCause.Deleted.ToString());
				break;
			case WaveLogData.ResultCode.Retire:
				EventLog.FailLevel(waveNumber.ToString(), EventLog.WaveResultCause.Retire.ToString());
				break;
		}

        // The "D" format writes the enum's integer value as text.
        TutorialLog.Save(TutorialLog.TutorialStepType.WaveResult, resultCode.ToString("D"));
	}


	/// <summary>
	/// For the first three ids in randomList, it raises one ability level, capped at 5. A maxed id
	/// passes the level on to the next id, wrapping over 6 abilities, for up to 6 tries. For
	/// example, id 4 at 5 and id 5 at 3 make id 5 level 4. randomList needs at least three ids in
	/// 0..5. The game pauses and the bonus panel shows when SetWaveRandomInfo returns true.
	/// </summary>
	protected void HandleWaveBonus(int[] randomList, int newBallId){
		bool hasGotNewLevel = false;
		for (int i = 0; i < 3; i++)
		{
			int count = 0;
			int id = randomList[i];
			while (count < 6){
				++count;
				if (Game.instance.endlessInGameAbilityLevel[id] == 5){
					id = (id + 1) % 6;
				}else{
					Game.instance.endlessInGameAbilityLevel[id] += 1;
					hasGotNewLevel = true;
					break;
				}
			}
		}
		hasGotNewLevel = true;
		bool needReWin =  EndlessWaveBonusScript.instance.SetWaveRandomInfo(hasGotNewLevel, randomList, newBallId);
		if (needReWin){
			Time.timeScale = 0;
			EndlessWaveBonusScript.instance.Show();
		}
	}

	/// <summary>
	/// Shows the win banner and voice and sets NEW_WIN. In TIME_OUT it waits one frame first and
	/// then does the same.
	/// </summary>
	private IEnumerator HandleWin()
	{
		if (MainGameCtrl.instance.state == MainGameCtrl.GAME_STATE.TIME_OUT) {
			yield return null;
		}
		ResultBanner.Instance.Show(ResultBanner.ShowType.Win);
		AudioManager.Instance.PlaySfx("Voice_You_Win");
		MainGameCtrl.instance.state = MainGameCtrl.GAME_STATE.NEW_WIN;
		yield return new WaitForSeconds(1f);
	}
	
	
	protected void HandleWaveMap()
	{
		StartCoroutine(HandleWin());
	}

	/// <summary>
	/// Restores normal time scale. After a milestone win it returns there. Otherwise it notifies
	/// the ball-switch indicator, and at waves 1, 11, 21 up to 51 it changes the background and
	/// music.
	/// </summary>
	public void ResetBall()
	{
		Time.timeScale = 1;
		if (isWin) {
			return;
		}
		// 完成waveClear效果后的Update State需要在callBack之前完成, 因为此刻state已经改变. 如果不改变state, callBackBall不会callback其他的ball. waveClearCoroutine充当waveClear状态渡时过渡角色
		BallSwitchIndicator.Instance.OnCallbackBall();
		if (Instance.waveCnt % 10 == 1 && Instance.waveCnt < 52)
		{
			Instance.NextBgAndBgm();
		}
	}

	/// <summary>
	/// Picks uniformly among unlocked balls that are not equipped in either slot. It returns -1
	/// when there are none. Random.Range with an int maximum excludes it, so the index stays in
	/// range.
	/// </summary>
	public int ReselectBall()
	{
		int unlockedCnt = 0;
		List<int> unlockedBalls = new List<int>();
		for(int i = 0; i < Game.instance.playerData.endlessData.unlocked.Length; i++)
		{
			if(Game.instance.playerData.endlessData.unlocked[i] && i != Game.instance.playerData.firstBallId && i != Game.instance.playerData.secondBallId)
			{
				unlockedBalls.Add(i);
				unlockedCnt++;
			}
		}
		
		if(unlockedCnt == 0)
		{
			return -1;
		}

		int luckyBall = UnityEngine.Random.Range(0, unlockedBalls.Count);

		return unlockedBalls[luckyBall];
	}
	
	/// <summary>
	/// The endless stage never ends here. Other stages play the win voice and call
	/// MainGameCtrl.Win.
	/// </summary>
	protected void allWavesClear()
	{
		if (Game.instance.ActiveStageId == StageAccessor.ENDLESS_STAGE_ID)
		{
		}
		else
		{
			AudioManager.Instance.PlaySfx("Voice_You_Win");
			MainGameCtrl.instance.Win();
		}
	}

	/// <summary>
	/// type must be 0 or 1 to index ObstacleFrefabName. The obstacle is instantiated at pos and
	/// then scaled.
	/// </summary>
	public void CreateBoxObstacle(int type, Vector3 pos, Vector3 scale)
	{
		string fileName = ObstacleFrefabName[type];
		GameObject obstacle = (GameObject)Instantiate(LoadManager.LoadEnemyPrefab(fileName), pos, Quaternion.identity);
		obstacle.transform.localScale = scale;
	}
	
	/// <summary>
	/// Instantiates the prefab and takes attack and HP from the per-level tables at index level -
	/// 1. Levels above the table length are clamped, and level must be at least 1. Override
	/// arguments of -1, 0 or empty, depending on the field, keep the prefab's own values. The enemy
	/// is added to enemyList, and some wave and enemy-count pairs start tutorials.
	/// </summary>
	public virtual GameObject CreateEnemy(	int id,
	                              string prefabName, 
	                              Vector3 pos, 
	                              Quaternion rot, 
	                              int cost,
	                              int wayFinderIndex,
	                              int level,
	                              int bulletSpeed,
	                              string dropItemPrefabName,
	                              int dropItemProb,
	                              List<float> trackx = null,
	                              List<float> trackz = null,
	                              int slotIndex = -1,
	                              int attack = -1,
	                              float moveSpeed = -1,
	                              float rotateSpeed = -1,
	                              int hp = -1,
	                              float chargeTime = -1,
	                              int attackProb = -1,
	                              int moveProb = -1,
	                              int tauntProb = -1,
	                              int skillProb = -1,
	                              string skillPara = "",
	                              int coin = -1)
	{
		Color randomColor = new Color(1, 1, 1, 1);
		GameObject enemy = LoadManager.LoadEnemyPrefab(prefabName);
		GameObject obj = (GameObject)Instantiate(enemy, pos, rot);
		EnemyBase@base = obj.GetComponent<EnemyBase>();
		EnemyAIBase eai = obj.GetComponent<EnemyAIBase>();
		// A table of length 3 turns level 5 into 3, which reads index 2.
		if (level > @base.HPMaxTable.Length)
		{
			level = @base.HPMaxTable.Length;
		}
		@base.id = id;
		@base.cost = cost;
		@base.enemyName = prefabName;
		@base.wayFinderIndex = wayFinderIndex;
		@base.minAttack = @base.minAttackTable[level - 1];
		@base.maxAttack = @base.maxAttackTable[level - 1];
		@base.HP = @base.HPMaxTable[level - 1];
		// A speed of 0 keeps the prefab's bullet speed.
		if (bulletSpeed > 0)
		{
			obj.GetComponent<EnemyBase>().bulletSpeed = bulletSpeed;
		}

		if (dropItemPrefabName.Length > 0)
		{
			@base.dropItemPrefabName = dropItemPrefabName;
		}

		if (dropItemProb > 0)
		{
			@base.dropItemProb = dropItemProb;
		}
		@base.slot = slotIndex;
		@base.level = level;
		// Only way finder 4 uses the explicit track, and only when both coordinate lists exist
		// with equal length. Points are placed at Y_OFFSET.
		if ((wayFinderIndex == 4) && (trackx != null) && (trackz != null) && (trackx.Count == trackz.Count))
		{
			List<Vector3> track = new List<Vector3>();
			for (int i = 0; i < trackx.Count; i++)
			{
				track.Add(new Vector3(trackx[i], EnemyBase.Y_OFFSET, trackz[i]));
			}
			obj.GetComponent<WayFinder>().track = track;
		}
		if (attack >= 0)
		{
			@base.minAttack = attack;
			@base.maxAttack = attack;
		}
		if (moveSpeed >= 0)
		{
			@base.MoveSpeed = moveSpeed;
		}
		if (rotateSpeed >= 0)
		{
			@base.RotateSpeed = rotateSpeed;
		}
		// HP needs a value above 0, unlike the other overrides. It also overwrites the first
		// HPMaxTable entry.
		if (hp > 0)
		{
			@base.HP = hp;
			@base.HPMaxTable[0] = hp;
		}
		if (chargeTime >= 0)
		{
			@base.AttackChargeTime = chargeTime;
			@base.ATTACK_CHARGE_TIME = chargeTime;
		}
		if (attackProb >= 0) { eai.SetAttackProb(attackProb); }
		if (skillProb >= 0) { eai.SetSkillProb(skillProb); }
		if (tauntProb >= 0) { eai.SetTauntProb(tauntProb); }
		if (moveProb >= 0) { eai.SetMoveProb(moveProb); }
		if (skillPara.Length > 0) { @base.SetSkillPara(skillPara); }
		if (coin > 0) { @base.baseCoin = coin; }
		// The default tint is opaque white, applied through resetColor.
		@base.defaultTintColor = randomColor;
		@base.resetColor();

		enemyList.Add(obj);
		// Tutorials start from the count after Add, which includes enemies still alive: the sixth
		// enemy of wave 1, the first of wave 11 and the first of wave 2.
		if (waveCnt == 1 && enemyList.Count == 6)
		{
			//第1个星际生吐过来的敌人出现的时候,提示玩家摇晃手机
			StartCoroutine(Tutorial0Corutine(2, pos));
		}else if (waveCnt == 11 && enemyList.Count == 1)
		{
			StartCoroutine(TutorialSwipeCorutine(1));
		}else if (waveCnt == 7 && enemyList.Count == 1)
		{
        }else if (waveCnt == 2 && enemyList.Count == 1)
        {
            // (-243, 540) is a UI position converted to screen space for tutorial 20.
            StartCoroutine(Tutorial20Corutine(1, TutorialManager.Instance.ConvertUIToScreenPos(new Vector2(-243, 540))));
        }
		return obj;
	}

	/// <summary>
	/// After the delay it shows tutorial step 6 with no target.
	/// </summary>
	private IEnumerator TutorialSwipeCorutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		Vector3 pos = PlayerCtrl.Instance.tr.position;
		pos.x += 25;
		pos.y += 25;
		Vector2 pos2d = (Vector2)Camera.main.WorldToScreenPoint(pos);
		Vector2 startPos = (Vector2)Camera.main.WorldToScreenPoint(PlayerCtrl.Instance.getCurrentBall().tr.position);
		TutorialManager.Instance.ShowTutorialWithoutTarget(6, false);
	}
	
	/// <summary>
	/// Uses the spawn position captured at creation, not where the enemy is after the delay.
	/// </summary>
	private IEnumerator Tutorial0Corutine(float delay, Vector3 pos)
	{
		yield return new WaitForSeconds(delay);
		Vector2 pos2d = (Vector2)Camera.main.WorldToScreenPoint(pos);
		TutorialManager.Instance.ShowTutorial(pos2d, 0);
	}

    private IEnumerator Tutorial20Corutine(float delay, Vector2 pos2d)
    {
        yield return new WaitForSeconds(delay);
        TutorialManager.Instance.ShowTutorial(pos2d, 20);
    }
    
	/// <summary>
	/// Ends at once when no second ball is equipped (-1). Otherwise it points tutorial 2 at the
	/// offset position of the UISpaceholder1 object.
	/// </summary>
	private IEnumerator Tutorial2Corutine(float delay)
	{
		if (Game.instance.playerData.secondBallId == -1)
		{
			yield break;
		}
		yield return new WaitForSeconds(delay);
		Vector3 mpos = GameObject.Find("UISpaceholder1").transform.position;
		mpos.z += 10;
		mpos.x -= 3;
		Vector2 pos2d = (Vector2)Camera.main.WorldToScreenPoint(mpos);
		TutorialManager.Instance.ShowTutorial(pos2d, 2);
		yield  return null;
	}
	
	/// <summary>
	/// Only sets the countdown. UpdateStage starts it at wave start.
	/// </summary>
	protected void InitStageTime(float timeLimit)
	{
		TimeIndicator.Instance.SetCountDown(timeLimit);
	}
	
	/// <summary>
	/// Takes the background prefab from the pool. NextBgAndBgm recycles the previous one first.
	/// </summary>
	protected void InitBackground()
	{
		GameObject obj = LoadManager.LoadBackgroundPrefab(bgName + bgIndex.ToString());
		bg = obj.Spawn();
	}
	
	/// <summary>
	/// Picks a background per block of ten waves, cycling through 3: wave 25 gives (24/10)%10+1 =
	/// 3, and wave 35 gives 4, which becomes 1. A jump level above 1 overrides this once, so 30
	/// gives 4, which becomes 1, and jumpLevel is then reset to 1. Both music tracks start with
	/// that index. Which one gets true as the last argument depends on whether the player is in
	/// fever.
	/// </summary>
	public virtual void NextBgAndBgm()
	{
		if (bg != null)
		{
			bg.Recycle();
		}
		
		bgIndex = ((waveCnt - 1) / 10) % 10 + 1;
		if(Game.instance.jumpLevel[Game.instance.playerData.catId] > 1)
		{
			bgIndex =  Game.instance.jumpLevel[Game.instance.playerData.catId] / 10 % 10 + 1;
			Game.instance.jumpLevel[Game.instance.playerData.catId] = 1;
		}
		bgIndex = bgIndex % 3;
		if(bgIndex == 0)
		{
			bgIndex = 3;	
		}
		InitBackground();

		AudioManager.Instance.StopBgm();
		AudioManager.Instance.StopSpecialBgm();
		
		if (PlayerCtrl.Instance.IsFevering())
		{
			AudioManager.Instance.PlayBgm(bgmName + bgIndex, true, 1f, 0, false);
			AudioManager.Instance.PlaySpecialBgm(feverBgmName + bgIndex, true, 1f, 0, true);
		}
		else
		{
			AudioManager.Instance.PlaySpecialBgm(feverBgmName + bgIndex, true, 1f, 0, false);			
			AudioManager.Instance.PlayBgm(bgmName + bgIndex, true, 1f, 0, true);
		}
	}
	
	/// <summary>
	/// Resets stage play data and waveCnt, then loads the stage JSON. The endless stage switches to
	/// config data and returns right after RefactorEndlessStage. The other stages read time limit,
	/// exp, obstacles and every wave with its slots, tracks and row queues, then find the affected
	/// missions.
	/// </summary>
	public virtual void InitStage()
	{
		Game.instance.stagePlayData.resetStageData();
		Game.instance.isTimeout = false;
		waveCnt = 1;
		stageJson = stageAccessor.getStageInfoById(Game.instance.ActiveStageId);

		if (Game.instance.ActiveStageId == StageAccessor.ENDLESS_STAGE_ID)
		{
			// Replaces the JSON loaded just above.
			stageJson = Config.Instance.GetStageData();
			RefactorEndlessStage();
			EventLog.StartLevel(waveCnt.ToString());
			return;
		}
		
		// GetField(...).f reads a float and .n reads a number, which is cast to int where needed.
		float timeLimit = stageJson.GetField("timeLimit").f;
		int stageExp = (int)stageJson.GetField("exp").n;
		Game.instance.stagePlayData.StageExp = stageExp;
		
		InitStageTime(timeLimit);
		InitBackground();
		
		//设置静态障碍物
		JSONObject boxObstacle = stageJson.GetField("boxObstacle");
		for(int i = 0; i < boxObstacle.Count; ++i)
		{
			CreateBoxObstacle((int)boxObstacle[i].GetField("texture_type").n,
			                  new Vector3(boxObstacle[i].GetField("position_x").f, 
			            	  			boxObstacle[i].GetField("position_y").f, 
			            	  			boxObstacle[i].GetField("position_z").f),
			                  new Vector3(boxObstacle[i].GetField("size_x").f, 
			            	  			boxObstacle[i].GetField("size_y").f,
			            	  			boxObstacle[i].GetField("size_z").f));
		}
		
		//设置每个wave里的敌人
		JSONObject wave = stageJson.GetField("wave");
		for(int z = 0; z < wave.Count; ++z)
		{
			WaveDTO waveDTO = new WaveDTO((int)wave[z].GetField("id").n,
			                              (int)wave[z].GetField("order").n,
			                              (int)wave[z].GetField("type").n,
			                              (int)wave[z].GetField("capacity").n,
			                              (int)wave[z].GetField("harvestType").n,
			                              (int)wave[z].GetField("harvestCount").n
			                              );
			
			JSONObject slot = wave[z].GetField("slot");
			for(int x = 0; x < slot.Count; ++x)
			{
				// Slot and track z values are shifted by 13.5, the same as in RefactorEndlessStage
				// and GenerateRandomWave.
				SlotDTO slotDTO = new SlotDTO(slot[x].GetField("initX").f, 
				                              slot[x].GetField("initZ").f + 13.5f, 
				                              (int)slot[x].GetField("wayFinder").n,
				                              (int)slot[x].GetField("acceptRow").n);
				
				//动态轨迹
				JSONObject track = slot[x].GetField("track");
				for (int wayPointCount = 0; wayPointCount < track.Count; wayPointCount++)
				{
					float wpx = track[wayPointCount].GetField("x").f;
					float wpz = track[wayPointCount].GetField("z").f + 13.5f;
					slotDTO.trackx.Add(wpx);
					slotDTO.trackz.Add(wpz);
				}
				
				waveDTO.slots.Add(slotDTO);
			}
			
			JSONObject row = wave[z].GetField("row");
			
			
			for (int y = 0; y < row.Count; ++y)
			{
				int rowId = (int)row[y].GetField("id").n;
				JSONObject enemy = row[y].GetField("enemy");
				Queue<EnemyDTO> queue = new Queue<EnemyDTO>();

				for (int i = 0; i < enemy.Count; ++i)
				{
					// Each enemy gets the fixed values 8 and "VFX_Transport". Missing optional
					// fields become -1 or empty, and CreateEnemy then keeps the prefab's values.
					EnemyDTO enemyDTO = new EnemyDTO(
						(int)enemy[i].GetField("id").n,
						(int)enemy[i].GetField("cost").n,
						(int)enemy[i].GetField("mstEnemyId").n,
						(int)enemy[i].GetField("level").n,
						enemy[i].GetField("dropItemPrefabName").str,
						(int)enemy[i].GetField("dropItemProb").n,
						enemy[i].GetField("name").str,
						enemy[i].GetField("prefabName").str,
						enemy[i].GetField("description").str,
						enemy[i].GetField("resistence").str,
						(int)enemy[i].GetField("bulletSpeed").n,
						8,
						"VFX_Transport",
						enemy[i].HasField("attack") ? (int)enemy[i].GetField("attack").n : -1,
						enemy[i].HasField("moveSpeed") ? enemy[i].GetField("moveSpeed").f : -1,
						enemy[i].HasField("rotateSpeed") ? enemy[i].GetField("rotateSpeed").f : -1,
						enemy[i].HasField("HP") ? (int)enemy[i].GetField("HP").n : -1,
						enemy[i].HasField("chargeTime") ? enemy[i].GetField("chargeTime").f : -1,
						enemy[i].HasField("attackProb") ? (int)enemy[i].GetField("attackProb").n : -1,
						enemy[i].HasField("moveProb") ? (int)enemy[i].GetField("moveProb").n : -1,
						enemy[i].HasField("tauntProb") ? (int)enemy[i].GetField("tauntProb").n : -1,
						enemy[i].HasField("skillProb") ? (int)enemy[i].GetField("skillProb").n : -1,
						enemy[i].HasField("skillPara") ? enemy[i].GetField("skillPara").str : string.Empty,
						enemy[i].HasField("coin") ? (int)enemy[i].GetField("coin").n : -1
					);
					queue.Enqueue(enemyDTO);
				}
				// Dictionary.Add throws on a repeated row id within one wave.
				waveDTO.queueTable.Add(rowId, queue);
			}
			waveWaitingQueue.Enqueue(waveDTO);
		}
		DiscoverAffectedMissions();
	}

	/// <summary>
	/// An empty name counts every enemy and ignores rectNum. Otherwise the name must match, and
	/// rectNum -1 matches any WayFinder.rectNum.
	/// </summary>
	public int GetCertainEnemyCount(string enemyPrefabName = "", int rectNum = -1)
	{
		int cnt = 0;
		foreach (GameObject enemy in enemyList)
		{
			if (enemyPrefabName == string.Empty)
			{
				cnt++;
			}
			else if(enemy.GetComponent<EnemyBase>().enemyName == enemyPrefabName)
			{
				if (rectNum == -1 || enemy.GetComponent<WayFinder>().rectNum == rectNum)
				{
					cnt++;
				}
			}
		}
		
		return cnt;
	}
	
	/// <summary>
	/// Per enemy it stops common sound effects, removes the HP bar, clears bullets and recycles the
	/// enemy. With no enemies, bullets are not cleared.
	/// </summary>
	public void ClearAllEnemies()
	{
		foreach (GameObject enemy in enemyList)
		{
			AudioManager.Instance.stopCommonSfx();
			EnemyBase eb = enemy.GetComponent<EnemyBase>();
			eb.DestoryHPBar();
			ClearBullets();
			enemy.Recycle();
		}
		enemyList.Clear();
	}
	
	/// <summary>
	/// Empties both the wave queue and the current wave's rows, clears the field and loads the
	/// stage again from the start.
	/// </summary>
	public void Reset()
	{
		waveWaitingQueue.Clear();
		currentWave.queueTable.Clear();
		currentWave = new WaveDTO(0,0,0,0,0,0);
		ClearAllEnemies();
		InitStage();
	}
	
	/// <summary>
	/// Spawns the current ball's hit effect at each bullet and recycles it. With no current ball it
	/// returns at once and leaves the list unchanged.
	/// </summary>
	public void ClearBullets()
	{
		foreach (GameObject bullet in bulletList)
		{
			if(bullet != null)
			{
				if(PlayerCtrl.Instance.getCurrentBall() == null || bullet.transform == null)
				{
					Debug.Log("PlayerCtrl.Instance.getCurrentBall()==null|| bullet.transform==null!!!!!!!!");
					return;
				}
				GameObject.Instantiate(PlayerCtrl.Instance.getCurrentBall().HitEffect, bullet.transform.position, Quaternion.identity);
				bullet.Recycle();
			}
		}
		bulletList.Clear();
	}

	/// <summary>
	/// Freezes time, stops the replay, logs the run as a win and opens the result scene with isWin
	/// set.
	/// </summary>
	public void NewWin(){
		Time.timeScale = 0;
		ReplayCtrl.instance.StopRecord();
		Game.instance.SaveOnePlayDataToLog(false, WaveLogData.ResultCode.Win);
		Game.instance.RemoveTempData();
		ShowResultScene(false, true);
	}
	
	/// <summary>
	/// Freezes time and stops the replay. With revive budget left it saves endless player data with
	/// 10 and shows the revive popup. The budget drops only when the user has no revive items.
	/// Otherwise it logs the loss and opens the result scene.
	/// </summary>
	public void Lose()
	{
		Time.timeScale = 0;
		ReplayCtrl.instance.StopRecord();
		if (CanRevive())
		{
			if(Game.instance.getUserRevive() <= 0)
			{
				continueTimeLeft--;
			}
			Game.instance.SaveEndlessPlayerData(10);
			FieldUIManager.Instance.ShowResultPopup(false);
		}
		else
		{
			Game.instance.SaveOnePlayDataToLog(false, WaveLogData.ResultCode.Lose);
			Game.instance.RemoveTempData();	
			ShowResultScene();
		}
	}
	
	public bool CanRevive()
	{
		return continueTimeLeft > 0;
	}
	public bool CanAddTime()
	{
		return addTimeLeft > 0;
	}
	public bool CanUseCoinToRevive(){
		return false;
	}
	
	/// <summary>
	/// Sets PLAYING before calling UpdateStage, which would return at once in any other state. It
	/// then bombs the bullets, clears poison, lifts the enemies' stop flag and hits each enemy for
	/// 1 as an interrupt.
	/// </summary>
	public void Revive()
	{
		ResultBanner.Instance.Hide();
		TimeIndicator.Instance.ResumeCountDown();
		MainGameCtrl.instance.state = MainGameCtrl.GAME_STATE.PLAYING;
		PlayerCtrl.Instance.Revive ();
		Time.timeScale = 1;
		
		AchievementManager.Instance.AddAchiveCnt("revive_cnt", 1);
		
		Instance.UpdateStage(0f, false);
		ClearAllBullets(true);
		PlayerCtrl.Instance.poisonSlowTime = 0;
		PlayerCtrl.Instance.PoisonBuffOver();
		
		for (int i = enemyList.Count-1; i >= 0; i--){
			GameObject obj = enemyList[i] as GameObject;
			if (!obj){
				continue;
			}
			EnemyBase e = obj.GetComponent<EnemyBase>();
			e.stopFlag = false;
			e.TakeDamage(1, false, obj.transform.position, obj.transform.position, false, false, true);
		}
	}

	/// <summary>
	/// Adds 30 s and resumes the clock. It sets PLAYING first so that UpdateStage refills the
	/// slots.
	/// </summary>
	public void AddTime()
	{
		ResultBanner.Instance.Hide ();
		MainGameCtrl.instance.state = MainGameCtrl.GAME_STATE.PLAYING;
		MainGameCtrl.instance.canSwipe = true;
		Time.timeScale = 1;
		
		TimeIndicator.Instance.AddCountDown(30f);
		TimeIndicator.Instance.ResumeCountDown();
		TimeIndicator.Instance.HideRedWarning();
		Instance.UpdateStage(0f, false);
	}
	
	/// <summary>
	/// Buys the revive through the ShopScript on the same object, revives, and subtracts the spent
	/// count from the coin display.
	/// </summary>
	public void ReviveByCoin()
	{
		var scp = this.GetComponent<ShopScript>();
		int cnt = scp.PurchaseRevive();
		Revive ();
		UnityEngine.Object.FindObjectOfType<CoinIndicator>().AddTargetNumber(-cnt);
	}
	
	public void ReviveByItem()
	{
		Revive ();
	}
	
	public void AddTimeByRuby()
	{
		AddTime();
	}

	public void AddTimeByItem()
	{
		AddTime();
	}

	/// <summary>
	/// Walks backwards and re-checks the count each step, because the damage may shrink the list
	/// during the loop. 99999 damage destroys each bullet, with isBomb passed on.
	/// </summary>
	public void ClearAllBullets(bool isBomb = false)
	{
		int bulletLen = bulletList.Count;
		for (int i = bulletLen-1; i >= 0; i--){
			if (bulletList.Count < i+1){
				continue;
			}
			GameObject o = bulletList[i] as GameObject;
			if (!o){
				continue;
			}
			EnemyBulletBase ebb = o.GetComponent<EnemyBulletBase>();
			ebb.TakeDamage(99999, false, isBomb);
		}	
	}

	/// <summary>
	/// When the SDK reports a user, it takes the highest score stored in PlayerPrefs across the
	/// four cat types for that role id. If waveCnt beats it, the score goes to the remote score
	/// service. It then sets achievements, reports a daily mission on a win, writes the user log,
	/// passes results to Game, changes scene and restores both budgets to 100.
	/// </summary>
	public virtual void ShowResultScene(bool isRetired = false,bool isWin = false)
	{
		Time.timeScale = 1;
		string[] LeaderboardId = { "LEADBOARD_ID_BEST_WAVE" };
		string[] catTypeName = new string[] { RemoteRequestCubecat.CAT_TYPE_NORMAL, RemoteRequestCubecat.CAT_TYPE_PUNK, RemoteRequestCubecat.CAT_TYPE_ROBOT, RemoteRequestCubecat.CAT_TYPE_DOG };
		if (PeldaraSDKHelper.UserInfo != null)
		{
			YijieUserInfo userInfo = PeldaraSDKHelper.UserInfo;
			
			int SubmittedScore = PlayerPrefs.GetInt("SubmittedScore_" + catTypeName[Game.instance.playerData.catId] + "_" + userInfo.gameRoleID, 0);
			int SubmittedMax=0;
			// Stored scores 12, 30, 0 and 7 give 30, so a run reaching wave 25 is not submitted.
			foreach(string k in catTypeName){
				if(SubmittedMax < PlayerPrefs.GetInt("SubmittedScore_" + k + "_" + userInfo.gameRoleID, 0)){
					SubmittedMax=PlayerPrefs.GetInt("SubmittedScore_" + k + "_" + userInfo.gameRoleID, 0);
				}
			}
			SubmittedScore = SubmittedMax;

			if (SubmittedScore < waveCnt)
			{
				RemoteRequestCubecat.Instance.SubmitScore(userInfo.gameRoleID, Convert.ToInt32(userInfo.userType), userInfo.gameRoleName, userInfo.gameRoleGender, waveCnt, string.Empty, string.Empty, catTypeName[Game.instance.playerData.catId], (result, response) =>
				{
					if (result == RemoteRequest.ResultCode.Success)
					{
						if (response.isSuccess == 1)
						{
                            Debug.Log("has SubmittedScore:" + SubmittedScore + "      waveCnt====" + waveCnt + "    userInfo.gameRoleID:" + userInfo.gameRoleID);
							// After a successful submit, only the current cat's key is updated.
							PlayerPrefs.SetInt("SubmittedScore_" + catTypeName[Game.instance.playerData.catId] + "_" + userInfo.gameRoleID, waveCnt);
                        }

					}
				});
				print("userInfo.gameRoleName======" + userInfo.gameRoleName + "    gameRoleLevel=======" + userInfo.gameRoleLevel);
            }
        }

        // waveCnt - 1 is the number of cleared waves.
        TryToSetWaveAchievements(waveCnt - 1);

        if (isWin)
        {
            DailyMissionManager.Instance.TryToReportMission(MissionCategory.FINISH_WAVES);
        }

        Game.instance.WriteUserLogData(false);
        Game.instance.endlessResult = waveCnt;
        Game.instance.isRetired = isRetired;
        Game.instance.isWin = isWin;
        SceneManager.Instance.ChangeScene("ResultScene");
		addTimeLeft= 100;
		continueTimeLeft = 100;
	}
	
	private void OnShowAdEnd()
	{
		SceneManager.Instance.ChangeScene("ResultScene");
	}
	
	/// <summary>
	/// Sends both the reward-success and reward-failure callbacks to the result scene, then shows
	/// the ad.
	/// </summary>
	private void OnShowFirstAdEnd()
	{
		PeldaraSDKHelper.OnVideoADAwardSuccess = OnShowAdEnd;
		PeldaraSDKHelper.OnVideoADAwardFailed  = OnShowAdEnd;
		PeldaraSDKHelper.ShowAd();
	}

	/// <summary>
	/// wave_cnt always gets the maximum. PUNK, ROBOT and DOG also update their own counters, and
	/// other cats update only the shared one.
	/// </summary>
	private void TryToSetWaveAchievements(int clearedWave)
	{
        Debug.Log("clearedWave:" + clearedWave);
        AchievementManager.Instance.SetAchiveMaxCnt("wave_cnt", clearedWave);
		
        if (Game.instance.playerData.catId == (int)CatId.PUNK)
		{
			AchievementManager.Instance.SetAchiveMaxCnt("punk_wave_cnt", clearedWave);
		}
		else if (Game.instance.playerData.catId == (int)CatId.ROBOT)
		{
			AchievementManager.Instance.SetAchiveMaxCnt("robot_wave_cnt", clearedWave);
		}
		else if (Game.instance.playerData.catId == (int)CatId.DOG)
		{
			AchievementManager.Instance.SetAchiveMaxCnt("dog_wave_cnt", clearedWave);
		}
	}

	public void ExitGame(bool isRetired = false)
	{
		Game.instance.LoadOnePlayData();
		// A give-up (not retired) has already logged the run as lost or timed out.
		if (isRetired && Game.instance.onePlaySaveData != null)
		{
			Game.instance.onePlaySaveData.continueTime = Common.GetNowTimeSecondsSince1970();
			Game.instance.onePlaySaveData.continueWave = waveCnt;
			Game.instance.onePlaySaveData.continueType = 0;
		
			Game.instance.SaveOnePlayDataToLog(false, WaveLogData.ResultCode.Retire);
		}
		
		Game.instance.RemoveTempData();
	   
		ShowResultScene(isRetired);
	}
	
	
	/// <summary>
	/// Marks the game as paused by the user, zeroes stage rewards, selects the home tab, restores
	/// time scale and goes to stage select without a result screen.
	/// </summary>
	public void LeaveGame()
	{
		Game.instance.stagePlayData.isUserPausingGame = true;
		Game.instance.stagePlayData.StageCoin = 0;
		Game.instance.stagePlayData.StageScore = 0;
		Game.instance.stagePlayData.StageSoul = 0;
		Game.instance.stagePlayData.StageExp = 0;
		Game.instance.stagePlayData.nextTag = FooterScript.CurrentTag.HOME;
		Time.timeScale = 1;
		SceneManager.Instance.ChangeScene("StageSelectScene");
	}
	
	
	
	
	/// <summary>
	/// Removes temp data, writes the user log and stores a stage record. A record that already
	/// exists keeps its high score when that is at least the new one, and its stars are recomputed.
	/// A first record is added and its stars reported to missions. It then advances story progress,
	/// adds exp (doubled when activeGameItem[6] is set), updates missions and saves.
	/// </summary>
	public virtual void Win()
	{
		Game.instance.RemoveTempData();
		Game.instance.WriteUserLogData(true);
		int activeStageId = Game.instance.ActiveStageId;
		StageData sd = new StageData(0,0,"");
		if (Game.instance.playerData.stage.ContainsKey(activeStageId))
		{
			int oldHighScore = Game.instance.playerData.stage[activeStageId].highscore;
			int oldStar = Game.instance.playerData.stage[activeStageId].star;
			
			if (oldHighScore >= sd.highscore)
			{
				sd.highscore = oldHighScore;
				sd.star = getStar(oldHighScore);
			}
			else if (sd.star > oldStar)
			{
				missionManager.HandleMission(affectedMission, (int)MissionCategory.CLEAR_STAGE_WITH_STAR, sd.star - oldStar);
			}

			Game.instance.playerData.stage[activeStageId] = sd;
		}
		else
		{
			Game.instance.playerData.stage.Add(activeStageId, sd);
			
			missionManager.HandleMission(affectedMission, (int)MissionCategory.CLEAR_STAGE_WITH_STAR, sd.star);
		}
		
		
		// STORY and ANTONG stages raise stageCleared to the stage id + 1 only when that is higher.
		if (Game.instance.ActiveStageType == (int)StageType.STORY || Game.instance.ActiveStageType == (int)StageType.ANTONG)
		{
			if (Game.instance.playerData.stageCleared[Game.instance.playerData.catId] < activeStageId + 1)
			{
				Game.instance.playerData.stageCleared[Game.instance.playerData.catId] = activeStageId + 1;
				
				isPlayComic = Game.instance.ActiveStageType == (int)StageType.ANTONG;
			}
		}

		if (Game.instance.activeGameItem[6])
		{
			Game.instance.stagePlayData.StageExp = (int)(Game.instance.stagePlayData.StageExp * 2f);	
		}
		int currentExp = Game.instance.stagePlayData.StageExp;

		Game.instance.playerData.exp += currentExp;
		
		missionManager.HandleMissionWhenGameEnd(affectedMission);
		
		Game.instance.saveLocalUserData();
	}

	public int getStar(int score){
		JSONObject condition = stageJson.GetField("starCondition");
		if (score > condition[2].f)
		{
			return 3;
		}else if (score > condition[1].f){
			return 2;
		}else if (score > condition[0].f){
			return 1;
		}else{
			return 0;
		}		
	}

	/// <summary>
	/// Orders above 2 give 0. Otherwise it returns the star line truncated to int.
	/// </summary>
	public int GetStarLine(int lineOrder)
	{
		if (lineOrder > 2)
			return 0;
		JSONObject condition = stageJson.GetField("starCondition");
		return (int)condition[lineOrder].f;

	}

	/// <summary>
	/// 0 in the endless stage. Rally is clamped to the limit: score 1000, limit 50 and 20 swipes
	/// give 1000 * 1 * 30 / 50 = 600.
	/// </summary>
	public int getRallyBonus(int score)
	{
		if (Game.instance.ActiveStageId == StageAccessor.ENDLESS_STAGE_ID) return 0;
		
		int limitRally = (int)stageJson.GetField("rallyLimit").n;
		int rally = Game.instance.stagePlayData.StageSwipeCount;
		
		if (rally > limitRally) rally = limitRally;

		int rallyBonus = (int)(score * maxRallyBonusRat * (limitRally - rally) / limitRally);

		return rallyBonus;
	}

	/// <summary>
	/// 0 in the endless stage. Time spent is clamped to the limit: score 1000, limit 120 and 90 s
	/// spent give 1000 * 30 / 120 = 250.
	/// </summary>
	public int getTimeBonus(int score)
	{
		if (Game.instance.ActiveStageId == StageAccessor.ENDLESS_STAGE_ID) return 0;
		
		int limitTime = (int)stageJson.GetField("timeLimit").n;
		int timeSpend = (int)TimeIndicator.Instance.getTimeSpend();

		if (timeSpend > limitTime) timeSpend = limitTime;
		
		int timeBonus = (int)(score * maxTimeBonusRat * (limitTime - timeSpend) / limitTime);
		
		return timeBonus;
	}

	public int GetCurrentGroupId()
	{
		int stageGroupId = (int)stageJson.GetField("stageGroupId").n;
		return stageGroupId;
	}

	/// <summary>
	/// Freezes bullets with speed scale 0, sets each enemy's stop flag and zeroes every ball's
	/// velocity. Revive clears the enemies' stop flags again.
	/// </summary>
	public void StopEnemyAndBullet()
	{
		int bulletLen = bulletList.Count;
		for (int i = bulletLen-1; i >= 0; i--){
			GameObject o = bulletList[i] as GameObject;
			if (!o){
				continue;
			}
			EnemyBulletBase ebb = o.GetComponent<EnemyBulletBase>();
			ebb.speedScale = 0;
		}
		
		for (int i = enemyList.Count-1; i >= 0; i--){
			GameObject o = enemyList[i] as GameObject;
			if (!o){
				continue;
			}
			EnemyBase e = o.GetComponent<EnemyBase>();
			e.stopFlag = true;
		}
		for(int i = PlayerCtrl.Instance.balls.Count-1; i>=0;i--)
		{
			BallCtrl ball = PlayerCtrl.Instance.balls[i];
			ball.ballVelocity = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Rebuilds affectedMission from general and group missions. Each must meet its level, stage
	/// limit and prerequisites, and group missions must also match the equipped balls and the
	/// stage. Missions marked done, or with progress at or above the last condition's threshold,
	/// are skipped. Each mission needs at least one condition.
	/// </summary>
	public void DiscoverAffectedMissions()
	{
		affectedMission.Clear();
		
		for (int i = 0; i < MissionUIManager.instance.generalMissionData.Count; i++)
		{
			MissionDTO mission = MissionUIManager.instance.generalMissionData[i];
			if (!Game.instance.IsTargetLevel(mission.LevelLimit) ||
			        !Game.instance.IsAboveTargetStageLimit(mission.StageLimit) ||
			        !Game.instance.IsPreMissionCompleted(mission.PreMissions))
			{
				continue;
			}
			int missionProgress = 0;
			bool missionIsDone = false;
			if (Game.instance.playerData.mission.ContainsKey(mission.Id))
			{
				missionProgress = Game.instance.playerData.mission[mission.Id].count;
				missionIsDone = Game.instance.playerData.mission[mission.Id].isDone;
			}
			
			if (missionIsDone)
			{
				continue;
			}
			int maxCondition = mission.condition.Count;
			if (missionProgress >= mission.condition[maxCondition-1].Threshold)
			{
				continue;
			}
			affectedMission.Add(mission);
		}
		
		for (int i = 0; i < MissionUIManager.instance.groupMissionData.Count; i++)
		{
			MissionDTO mission = MissionUIManager.instance.groupMissionData[i];
			if (!Game.instance.IsTargetLevel(mission.LevelLimit) ||
			        !Game.instance.IsAboveTargetStageLimit(mission.StageLimit) ||
			        !Game.instance.IsPreMissionCompleted(mission.PreMissions))
			{
				continue;
			}
			
			if (!IsTargetBallEquiped(mission.BallId1, mission.BallId2) ||
			    !IsTargetStage(mission.StageId, mission.StageGroupId))
			{
				continue;
			}
			
			int missionProgress = 0;
			bool missionIsDone = false;
			if (Game.instance.playerData.mission.ContainsKey(mission.Id))
			{
				missionProgress = Game.instance.playerData.mission[mission.Id].count;
				missionIsDone = Game.instance.playerData.mission[mission.Id].isDone;
			}
			
			if (missionIsDone)
			{
				continue;
			}
			int maxCondition = mission.condition.Count;
			if (missionProgress >= mission.condition[maxCondition-1].Threshold)
			{
				continue;
			}
			affectedMission.Add(mission);
		}
	}
	
	/// <summary>
	/// A group of -1 matches any stage. A matching group with stage -1 matches every stage in that
	/// group. Otherwise both group and active stage id must match.
	/// </summary>
	public bool IsTargetStage(int requiredStageId, int requiredStageGroupId)
	{
		if (requiredStageGroupId == -1) return true;
		
		int stageGroupId = GetCurrentGroupId();
		if (requiredStageGroupId == stageGroupId && requiredStageId == -1) return true;
		
		int stageId = Game.instance.ActiveStageId;
		if (requiredStageGroupId == stageGroupId && requiredStageId == stageId ) return true;
		
		return false;
	}
	
	/// <summary>
	/// -1 is a wildcard. One required ball may sit in either slot, and two required balls must both
	/// be equipped in either order. For example, required (2, -1) and equipped (5, 2) match.
	/// </summary>
	public bool IsTargetBallEquiped(int requiredBallId1, int requiredBallId2)
	{
		if (requiredBallId1 == -1 && requiredBallId2 == -1)
			return true;
		
		int ballId1 = Game.instance.playerData.firstBallId;
		int ballId2 = Game.instance.playerData.secondBallId;
		
		if (requiredBallId1 == -1)
		{
			if (requiredBallId2 == ballId1 || requiredBallId2 == ballId2)
				return true;
		}
		
		if (requiredBallId2 == -1)
		{
			if (requiredBallId1 == ballId1 || requiredBallId1 == ballId2)
				return true;
		}
		
		if ((requiredBallId1 == ballId1 && requiredBallId2 == ballId2) ||
		    (requiredBallId2 == ballId1 && requiredBallId1 == ballId2))
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Builds endless waves that share slot layouts by slotGroupIndex, with emergency harvest. A
	/// jump level above 1 starts at that wave. A saved run resumes with its saved wave first. It
	/// also sets the share names from the first wave. The queue must end up non-empty for the final
	/// Peek.
	/// </summary>
	protected virtual void RefactorEndlessStage()
	{
		//组织slot group 静态数据 方便使用
		JSONObject slotGroups = stageJson.GetField("slotGroups");
		JSONObject wave = stageJson.GetField("wave");
	
		for(int z = 0; z < wave.Count; ++z)
		{
			WaveDTO waveDTO = new WaveDTO((int)wave[z].GetField("id").n,
			                              (int)wave[z].GetField("order").n,
			                              (int)wave[z].GetField("type").n,
			                              (int)wave[z].GetField("capacity").n,
										  (int)HarvestType.EMERGENCY_HARVEST,
										  0);
			
			int curSlotGroup = (int)wave[z].GetField("slotGroupIndex").n;
			JSONObject slot = slotGroups[curSlotGroup].GetField("slot");
			for(int x = 0; x < slot.Count; ++x)
			{
				SlotDTO slotDTO = new SlotDTO(slot[x].GetField("initX").f, 
				                              slot[x].GetField("initZ").f + 13.5f, 
				                              (int)slot[x].GetField("wayFinder").n,
				                              (int)slot[x].GetField("acceptRow").n);
				
				//动态轨迹
				JSONObject track = slot[x].GetField("track");
				for (int wayPointCount = 0; wayPointCount < track.Count; wayPointCount++)
				{
					float wpx = track[wayPointCount].GetField("x").f;
					float wpz = track[wayPointCount].GetField("z").f + 13.5f;
					slotDTO.trackx.Add(wpx);
					slotDTO.trackz.Add(wpz);
				}
				
				waveDTO.slots.Add(slotDTO);
			}
			
			JSONObject row = wave[z].GetField("row");
			
			
			for (int y = 0; y < row.Count; ++y)
			{
				int rowId = (int)row[y].GetField("id").n;
				JSONObject enemy = row[y].GetField("enemy");
				Queue<EnemyDTO> queue = new Queue<EnemyDTO>();
				for (int i = 0; i < enemy.Count; ++i)
				{
					EnemyDTO enemyDTO = new EnemyDTO(
						(int)enemy[i].GetField("id").n,
						(int)enemy[i].GetField("cost").n,
						(int)enemy[i].GetField("mstEnemyId").n, 
						(int)enemy[i].GetField("level").n,
						enemy[i].GetField("dropItemPrefabName").str, 
						(int)enemy[i].GetField("dropItemProb").n, 
						enemy[i].GetField("name").str,
						enemy[i].GetField("prefabName").str,
						enemy[i].GetField("description").str,
						enemy[i].GetField("resistence").str,
						(int)enemy[i].GetField("bulletSpeed").n,
						8,
						"VFX_Transport",
						enemy[i].HasField("attack") ? (int)enemy[i].GetField("attack").n : -1,
						enemy[i].HasField("moveSpeed") ? enemy[i].GetField("moveSpeed").f : -1,
						enemy[i].HasField("rotateSpeed") ? enemy[i].GetField("rotateSpeed").f : -1,
						enemy[i].HasField("HP") ? (int)enemy[i].GetField("HP").n : -1,
						enemy[i].HasField("chargeTime") ? enemy[i].GetField("chargeTime").f : -1,
						enemy[i].HasField("attackProb") ? (int)enemy[i].GetField("attackProb").n : -1,
						enemy[i].HasField("moveProb") ? (int)enemy[i].GetField("moveProb").n : -1,
						enemy[i].HasField("tauntProb") ? (int)enemy[i].GetField("tauntProb").n : -1,
						enemy[i].HasField("skillProb") ? (int)enemy[i].GetField("skillProb").n : -1,
						enemy[i].HasField("skillPara") ? enemy[i].GetField("skillPara").str : string.Empty,
						enemy[i].HasField("coin") ? (int)enemy[i].GetField("coin").n : -1
					);
					
					queue.Enqueue(enemyDTO);
				}
				
				
				waveDTO.queueTable.Add(rowId, queue);
			}
			
			waveWaitingQueue.Enqueue(waveDTO);
		}
		// jumpLevel is not reset here. NextBgAndBgm resets it later in Start.
		if (Game.instance.jumpLevel[Game.instance.playerData.catId] > 1){
			waveCnt = Game.instance.jumpLevel[Game.instance.playerData.catId];
			//限制以后的wave限定存进去
			Queue<WaveDTO> tmp = new Queue<WaveDTO>();
			//超过50关的加入历史最高波的那一波的内容，后面的都是随机内容
			if (waveCnt > 50){
				WaveDTO wf = GenerateRandomWave();
				tmp.Enqueue(wf);
			}
			//如果跳关超过50关的话，那么不对旧waveContent进行直接舍弃
			int oldWaveLen = waveWaitingQueue.Count;
			for (int i = 0; i < oldWaveLen; i++){
				// Below 51, waves from the jump on are kept: jump 30 with orders 10, 30, 40 keeps
				// 30 and 40. Above 50, a random wave for the jump goes first and the wave with
				// that order is dropped: jump 60 with orders 55, 60, 70 leaves the random wave and
				// 70.
				if (waveCnt > 50 ? (waveWaitingQueue.Peek().Order <= waveCnt) : (waveWaitingQueue.Peek().Order < waveCnt)){
					waveWaitingQueue.Dequeue();
				}else{
					tmp.Enqueue(waveWaitingQueue.Dequeue());
				}
			}

			waveWaitingQueue.Clear();//this statement is important!!

			waveWaitingQueue = tmp;
			// Saves the first wave to play so the run can resume at it.
			Game.instance.SaveEndlessStageData(waveWaitingQueue.Peek(), waveCnt);
		}else if (Game.instance.stageSaveData != null && Game.instance.playerSaveData != null){
			waveCnt = Game.instance.stageSaveData.waveCnt;
			Queue<WaveDTO> tmp = new Queue<WaveDTO>();
			tmp.Enqueue(Game.instance.stageSaveData.waveContent);
			int oldWaveLen = waveWaitingQueue.Count;
			for (int i = 0; i < oldWaveLen; i++){
				// The saved wave content replays the interrupted wave, and queued waves at or
				// before it are dropped.
				if (waveWaitingQueue.Peek().Order <= Game.instance.stageSaveData.waveCnt){
					waveWaitingQueue.Dequeue();
				}else{
					tmp.Enqueue(waveWaitingQueue.Dequeue());
				}
			}
			
			waveWaitingQueue.Clear();//this statement is important!!
			
			waveWaitingQueue = tmp;
		}
		//remember first wave's enemies for share
		foreach (int key in waveWaitingQueue.Peek().queueTable.Keys)
		{
			Queue<EnemyDTO> enemies = waveWaitingQueue.Peek().queueTable[key];
			if (enemies.Count > 0)
			{
				Game.instance.shareEnemyName1 = enemies.Peek().PrefabName;
				Game.instance.shareEnemyName2 = enemies.Peek().PrefabName;
				break;
			}
		}
		
		EndlessWaveIndicator.Instance.UpdateUI();
	}

	/// <summary>
	/// Chooses uniformly among slot groups whose minWave..maxWave covers waveCnt. At least one
	/// must, or the list index throws. The wave gets waveCnt as id and order, normal type and
	/// harvest, and capacity from endlessWaveCapacity. Its slots are copied with the 13.5 z shift
	/// and its rows filled by GenerateRandomEnemy.
	/// </summary>
	protected WaveDTO GenerateRandomWave()
	{
		JSONObject slotGroups = stageJson.GetField("slotGroups");
		
		//随机选择一个主阵型
		int luckySlot = 0;
		List<int> candidateSlot = new List<int>();
		
		for (int i = 0; i < slotGroups.Count; i++)
		{
			int slotMinWave = (int)slotGroups[i].GetField("minWave").n;
			int slotMaxWave = (int)slotGroups[i].GetField("maxWave").n;
			if (waveCnt > slotMaxWave || waveCnt < slotMinWave)
			{
				continue;
			}
			candidateSlot.Add(i);
		}
		
		int luckyNum = UnityEngine.Random.Range(0, candidateSlot.Count);
		luckySlot = candidateSlot[luckyNum];
		
		//随机选择capacity
		int luckyCapacity = 0;
		// Past the table the last entry applies: wave 7 with six entries gives 15.
		if (waveCnt > endlessWaveCapacity.Length)
		{
			luckyCapacity = endlessWaveCapacity[endlessWaveCapacity.Length - 1];
		}
		else
		{
			luckyCapacity = endlessWaveCapacity[waveCnt - 1];
		}
		
		
		WaveDTO waveDTO = new WaveDTO(waveCnt,
			                              waveCnt,
			                              (int)WaveType.normalWave,
			                              luckyCapacity,
		                                  (int)HarvestType.NORMAL_HARVEST,
		                                  0);
		
		JSONObject slot = slotGroups[luckySlot].GetField("slot");
		
		for(int x = 0; x < slot.Count; ++x)
		{
			SlotDTO slotDTO = new SlotDTO(slot[x].GetField("initX").f, 
			                              slot[x].GetField("initZ").f + 13.5f, 
			                              (int)slot[x].GetField("wayFinder").n,
			                              (int)slot[x].GetField("acceptRow").n);
			
			//动态轨迹
			JSONObject track = slot[x].GetField("track");
			for (int wayPointCount = 0; wayPointCount < track.Count; wayPointCount++)
			{
				float wpx = track[wayPointCount].GetField("x").f;
				float wpz = track[wayPointCount].GetField("z").f + 13.5f;
				slotDTO.trackx.Add(wpx);
				slotDTO.trackz.Add(wpz);
			}
			
			waveDTO.slots.Add(slotDTO);
		}
		

		waveDTO.queueTable = GenerateRandomEnemy(waveDTO.Capacity);
		
		
		return waveDTO;
	}
	
	/// <summary>
	/// Keeps pool entries whose wave range covers waveCnt; a maxWave of -1 means no upper limit.
	/// Each becomes a DTO with a random level, and its preferSlot is used as a row id. It then
	/// draws up to candidateCap distinct types by weight, and fills rows by weighted rolls until
	/// the summed cost reaches capacity.
	/// </summary>
	private Dictionary<int, Queue<EnemyDTO>> GenerateRandomEnemy(int capacity)
	{
		JSONObject enemyPool = stageJson.GetField("enemyPool");
		
		
		//找到victim池中合适的埃克,记录rarity
		int totalRarity = 0;
		int candidateCnt = 0;
		
		List<EnemyDTO> candidateEnemy = new List<EnemyDTO>();
		List<RandomEnemyAdditionalData> candidateAddData = new List<RandomEnemyAdditionalData>();
		
		for (int i = 0; i < enemyPool.Count; i++)
		{
			int enemyMinWave = (int)enemyPool[i].GetField("minWave").n;
			int enemyMaxWave = (int)enemyPool[i].GetField("maxWave").n;
			if (waveCnt < enemyMinWave || (waveCnt > enemyMaxWave && enemyMaxWave != -1))
			{
				continue;
			}
			int enemyRarity = (int)enemyPool[i].GetField("rarityWeight").n;
			int enemyCost = (int)enemyPool[i].GetField("cost").n;
			int preferSlot = (int)enemyPool[i].GetField("preferSlot").n;
			string enemyPrefab = enemyPool[i].GetField("prefabName").str;
			int enemyLevel = 1;
			if (waveCnt < endlessWaveLevelMin.Length && waveCnt < endlessWaveLevelMax.Length)
			{
				enemyLevel = UnityEngine.Random.Range(endlessWaveLevelMin[waveCnt], endlessWaveLevelMax[waveCnt]);
			}
			else
			{
				enemyLevel = UnityEngine.Random.Range(endlessWaveLevelMin[endlessWaveLevelMin.Length - 1], endlessWaveLevelMax[endlessWaveLevelMax.Length - 1]);
			}
			
			totalRarity += enemyRarity;
			candidateCnt++;
			
			candidateEnemy.Add(new EnemyDTO(
				1,
				enemyCost,
				0, 
				enemyLevel,
				string.Empty,
				0,
				string.Empty,
				enemyPrefab,
				string.Empty,
				"[0,0,0,0]",
				0,
				8,
				"VFX_Transport",
				-1,
				-1,
				-1,
				-1,
				-1,
				-1,
				-1,
				-1,
				-1,
				string.Empty,
				-1
			));
			
			candidateAddData.Add(new RandomEnemyAdditionalData(enemyRarity, preferSlot));
		}
		
		//根据概率roll dice选出不重复的适当数量敌人
		int candidateCap = 0;
		// Waves 1–3 allow 1 type. Waves 4–15, 24 and 28 allow 2, other waves up to 29 allow 3,
		// then 4 in the 30s, 5 in the 40s and 6 from 50. The result is then capped at the number
		// of candidates.
		if (waveCnt < 4)
		{
			candidateCap = 1;
		}
		else if (waveCnt < 16 || waveCnt == 24 || waveCnt == 28)
		{
			candidateCap = 2;
		}
		else if (waveCnt < 30)
		{
			candidateCap = 3;
		}
		else if (waveCnt < 40)
		{
			candidateCap = 4;
		}
		else if (waveCnt < 50)
		{
			candidateCap = 5;
		}
		else
		{
			candidateCap = 6;
		}
		
		if (candidateCnt == 0)
		{
			ConsoleLogger.LogError("wave "+waveCnt+" have no available enemy.");
		}
		candidateCap = Mathf.Min(candidateCnt, candidateCap);
		
		List<EnemyDTO> luckyEnemy = new List<EnemyDTO>(); 
		List<RandomEnemyAdditionalData> luckyEnemyAddData = new List<RandomEnemyAdditionalData>();
		int luckyTotalRarity = 0;
		
		for (int i = 0; i < candidateCap; i++)
		{
			// Walks the candidates, taking away weights until dice ≤ the current weight: weights 5
			// and 3 with dice 6 go past the first (6 > 5, leaving 1) and pick the second. A picked
			// candidate is removed and its weight taken out of the total, so later draws cover
			// only the rest.
			int dice = UnityEngine.Random.Range(0, totalRarity);
			for (int j = 0; j < candidateEnemy.Count; j++)
			{
				int addRarity = candidateAddData[j].rarity;
				if (dice <= addRarity)
				{
					luckyEnemy.Add(candidateEnemy[j]);
					luckyTotalRarity += addRarity;
					totalRarity -= addRarity;
					
					luckyEnemyAddData.Add(candidateAddData[j]);
					
					//不抽取重复敌人,除非是小鸡
					if (candidateEnemy[j].PrefabName.StartsWith("enemyChick"))
					{
						// A chick pick does not use up a draw, so another type can still be
						// picked.
						--i;
					}
					candidateEnemy.RemoveAt(j);
					candidateAddData.RemoveAt(j);
					
					break;
				}
				else
				{
					dice -= addRarity;
				}
			}
		}
		
		
		//根据已经选出的敌人的rarity，roll dice选出preferSlot，并放进dic里
		int capacityScale = 0;
		
		Dictionary<int, Queue<EnemyDTO>> dicTable = new Dictionary<int, Queue<EnemyDTO>>();
		bool isChickGenerated = false;
		bool hasNonChick = luckyEnemy.Exists(e => !e.PrefabName.StartsWith("enemyChick"));
		// Keeps adding enemies until their summed Cost reaches capacity. With capacity 12 and
		// costs of 5, three enemies are added (5, 10, 15) and the total may overshoot. Chicks
		// alone give one chick, and no enemy at all gives an empty wave.
		while (capacityScale < capacity && (hasNonChick || (!isChickGenerated && luckyEnemy.Count > 0)))
		{
			// Rolls over the picked types' weights. A chick after the first is passed over by
			// taking away its weight. When no type takes the dice, nothing is added and the loop
			// rolls again.
			int dice = UnityEngine.Random.Range(0, luckyTotalRarity);
			
			for (int i = 0; i < luckyEnemy.Count; i++)
			{
				int addRarity = luckyEnemyAddData[i].rarity;
				if (dice <= addRarity)
				{
					if (luckyEnemy[i].PrefabName.StartsWith("enemyChick"))
					{
						if (isChickGenerated)
						{
							dice -= addRarity;
							continue;
						}
						else
						{
							isChickGenerated = true;
						}
					}
					
					// The row key is matched against slot AcceptRow values in UpdateStage.
					int row = luckyEnemyAddData[i].preferRow;
					if (dicTable.ContainsKey(row))
					{
						dicTable[row].Enqueue(luckyEnemy[i]);
					}
					else
					{
						Queue<EnemyDTO> queue= new Queue<EnemyDTO>();
						queue.Enqueue(luckyEnemy[i]);
						dicTable.Add(row, queue);
					}
					capacityScale += luckyEnemy[i].Cost;
					break;
				}
				else
				{
					dice -= addRarity;
				}
			}
		}
		
		return dicTable;
	}
	
	public int GetEndlessWaveCnt()
	{
		return waveCnt;
	}
	
	public int GetWaveEnemyLeft()
	{
		// Counts every row, including rows no slot accepts.
		int enemyInQue = GetEnemyCountInQueue();
		int enemyInList = GetEnemyListNum();
		// Enemies already taken from the queue but not yet on the field are left too.
		return enemyInQue + enemyInList + creatingEnemyCount;
	}

	/// <summary>
	/// By default auto-die enemies are left out and dying ones are counted. UpdateStage passes true
	/// to count auto-die ones too, and CheckWinAndPauseCountDown also leaves out dying ones.
	/// </summary>
	public int GetEnemyListNum(bool isIncludeAutoDie = false, bool isIncludeDying = true)
	{
		int rslt = 0;
		for (int i = enemyList.Count - 1; i >= 0; i--)
		{
			GameObject o = enemyList[i] as GameObject;
			if (!isIncludeAutoDie && o.GetComponent<EnemyBase>().autoDie)
			{
				continue;
			}
            if (!isIncludeDying && o.GetComponent<EnemyBase>().IsDying)
            {
                continue;
            }
			rslt++;
		}
		return rslt;
	}
	
	public int GetEnemyCountInQueue()
	{
		int rslt = 0;
		foreach (int key in currentWave.queueTable.Keys)
		{
			rslt += currentWave.queueTable[key].Count;
		}
		return rslt;
	}

	/// <summary>
	/// Hits each live enemy for 1 with the same flags Revive uses.
	/// </summary>
	public void InterruptAllEnemy()
	{
		for (int i = enemyList.Count-1; i >= 0; i--){
			GameObject o = enemyList[i] as GameObject;
			if (!o){
				continue;
			}
			EnemyBase e = o.GetComponent<EnemyBase>();
			e.TakeDamage(1, false, o.transform.position, o.transform.position, false, false, true);
		}
	}
    /// <summary>
    /// Removing the object lowers the field counts used by the clear checks. ArrayList.Remove does
    /// nothing for an object not in the list.
    /// </summary>
    public void EnemyDied(GameObject o){
		Vector3 pos = o.transform.position;
		pos.y = 6f;
		enemyList.Remove(o);

    }
    /// <summary>
    /// Runs UpdateStage again so any slot freed by the pickup can be refilled.
    /// </summary>
    public void HyperCubeGot() 
	{
		itemGetFlag = true;
		UpdateStage(0f, false);	
	}

	/// <summary>
	/// True at most 3 times, and only when the player took damage less than 3 waves ago and no
	/// skill reminder came in the last 3 waves. Each true result records the wave. For example,
	/// wave 14 with last damage at 12 and last reminder at 11 gives true and stores 14.
	/// </summary>
	public bool NeedRemindSkillTutorial()
	{
		if(remindCount[(int)StageManager.TutorialType.SKILL] < 3 && waveCnt - Game.instance.stagePlayData.lastDamageWave < 3
	    	&& waveCnt - Game.instance.stagePlayData.lastSkillWave >= 3)
		{
			Game.instance.stagePlayData.lastSkillWave = waveCnt;
			remindCount[(int)StageManager.TutorialType.SKILL]++;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Same rule as the skill reminder, with its own counter and last wave. waveClearCoroutine asks
	/// only when no skill reminder was due.
	/// </summary>
	public bool NeedRemindSwitchTutorial()
	{
		if(remindCount[(int)StageManager.TutorialType.SWITCH] < 3 && waveCnt - Game.instance.stagePlayData.lastDamageWave < 3
		   	&& waveCnt - Game.instance.stagePlayData.lastSwitchWave >= 3)
		{
			Game.instance.stagePlayData.lastSwitchWave = waveCnt;
			remindCount[(int)StageManager.TutorialType.SWITCH]++;
			return true;
		}
		return false;
	}
}
