/*
 * Runs a wave mode on top of StageManager. InitStage loads the waves of stage 65533 from JSON into
 * waveWaitingQueue, adds 30 randomly generated waves after them and takes the first as
 * currentWave. Every enemy created through CreateEnemy has its HP table rewritten by a formula.
 * The formula grows with the wave number and with the player's cleared-stage record for the
 * current cat. When a wave is cleared, waveClearCoroutine moves on to the next one. In the endless
 * stage it seeks a wave by Order. Otherwise it dequeues the next wave, keeps the best wave count
 * in PlayerPrefs and may submit a score through RemoteRequestCubecat. Win, time-out and the result
 * screen all go through ShowResultScene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class TianTiManager : StageManager
{

    public List<int> waveHpList = new List<int>();

    /// <summary>
    /// These are the counts of leading entries in the enemy and boss name pools that GenRandomEnemy
    /// may draw from. GenRandomEnemy only ever raises them, so the higher values stay for later
    /// calls even if a later cat has fewer stages unlocked.
    /// </summary>
    private int indexRandomMax = 4;
    private int bossRandomMax = 1;

    /// <summary>
    /// The array is indexed by playerData.catId, so cat IDs 0 to 3 map to these entries. Each entry
    /// forms part of a per-cat PlayerPrefs key for submitted scores and is sent along with a
    /// submission.
    /// </summary>
    public static string[] catTypeName=new string[]{
        RemoteRequestCubecat.CAT_TYPE_NORMAL,
        RemoteRequestCubecat.CAT_TYPE_PUNK,
        RemoteRequestCubecat.CAT_TYPE_ROBOT,
        RemoteRequestCubecat.CAT_TYPE_DOG};
        
    /// <summary>
    /// The text passed to GetPrefKey includes the box version from Config, which ties the stored
    /// wave count to that version.
    /// </summary>
    public static string TiantiWaveCountKey{
		get{return Commonfunction.GetPrefKey(Config.Instance.GetTiantiBoxVersion(false)+"_tianti_wave_count_key");}
	}
        
    /// <summary>
    /// Holds the best wave count reached, defaulting to 0. waveClearCoroutine writes it only when
    /// the current waveCnt is higher.
    /// </summary>
    public static int TianTiWaveCnt
    {
        get { return PlayerPrefs.GetInt(TiantiWaveCountKey,0); }
        set { PlayerPrefs.SetInt(TiantiWaveCountKey, value); }
    }

    /// <summary>
    /// The order of steps matters. waveCnt is set to 1 before the random waves are generated, and
    /// GenerateRandomTianTiWave uses waveCnt as both id and Order, so all 30 generated waves carry
    /// Order 1. The JSON waves from RefactorEndlessStage are queued first, so they come before the
    /// generated ones.
    /// </summary>
    public override void InitStage()
    {
        Game.instance.stagePlayData.resetStageData();

        waveCnt = 1;
        stageJson = stageAccessor.getStageInfoById(65533);
        EventLog.StartLevel("-1");

        RefactorEndlessStage();

        if (Game.instance.playerSaveData != null)
        {
            Game.instance.playerSaveData.HP = 50;
        }

        waveWaitingQueue.Clear();

        for (int i = 0; i < 30; i++)
        {
            // The argument i + 1 drives HP, bullet speed and level, so the generated waves run
            // from strength 1 to 30 in queue order.
            waveWaitingQueue.Enqueue(GenerateRandomTianTiWave(i + 1));
        }

        // Queue.Dequeue throws on an empty queue, but this cannot happen here because the loop
        // above has just added 30 waves.
        currentWave = waveWaitingQueue.Dequeue();

    }
    /// <summary>
    /// Parameters left at -1 or "" keep the prefab or table value. attack, moveSpeed, rotateSpeed,
    /// chargeTime and the four AI probabilities override at 0 or above. hp and coin override only
    /// above 0, so passing 0 keeps the table HP and the prefab's coin value.
    /// </summary>
    public override GameObject CreateEnemy(int id, string prefabName, Vector3 pos, Quaternion rot, int cost,
        int wayFinderIndex, int level, int bulletSpeed, string dropItemPrefabName, int dropItemProb, List<float> trackx = null,
          List<float> trackz = null, int slotIndex = -1, int attack = -1, float moveSpeed = -1, float rotateSpeed = -1, int hp = -1
         , float chargeTime = -1, int attackProb = -1, int moveProb = -1, int tauntProb = -1, int skillProb = -1, string skillPara = "", int coin = -1)
    {
        Color originColor = new Color(1, 1, 1, 1);
        GameObject o = Instantiate(LoadManager.LoadEnemyPrefab(prefabName), pos, rot) as GameObject;
        EnemyBase enemyBase = o.GetComponent<EnemyBase>();
        EnemyAIBase enemyAI = o.GetComponent<EnemyAIBase>();

        // Clamps level to Length because the table reads below use level - 1 as the index.
        if (level > o.GetComponent<EnemyBase>().HPMaxTable.Length)
        {
            level = o.GetComponent<EnemyBase>().HPMaxTable.Length;
        }

        // Every entry of the spawned enemy's HP table is replaced from the formula, with entry i
        // holding the HP for wave i + 1. With a cleared-stage record of 25 the multiplier is 3, so
        // entry 0 is 30 and entry 3 is 10 × 8 × 3 + 30 = 270.
        for (int i = 0; i < o.GetComponent<EnemyBase>().HPMaxTable.Length; i++)
        {
            o.GetComponent<EnemyBase>().HPMaxTable[i] = GetHpByWave(i+1);
        }
        
        o.GetComponent<EnemyBase>().id = id;
        o.GetComponent<EnemyBase>().cost = cost;
        o.GetComponent<EnemyBase>().enemyName = prefabName;
        o.GetComponent<EnemyBase>().wayFinderIndex = wayFinderIndex;
        // Indexing with level - 1 requires level to be at least 1, because a level of 0 would read
        // index -1.
        o.GetComponent<EnemyBase>().minAttack = o.GetComponent<EnemyBase>().minAttackTable[level - 1];
        o.GetComponent<EnemyBase>().maxAttack = o.GetComponent<EnemyBase>().maxAttackTable[level - 1];
        o.GetComponent<EnemyBase>().HP = o.GetComponent<EnemyBase>().HPMaxTable[level - 1];
		// The value logged is the hp argument, not the HP just taken from the table.
		print("name:"+o.gameObject.name + "    hp:"+ hp);
        if (dropItemPrefabName.Length > 0)
        {
            o.GetComponent<EnemyBase>().dropItemPrefabName = dropItemPrefabName;
        }
        if (dropItemProb > 0)
        {
            o.GetComponent<EnemyBase>().dropItemProb = dropItemProb;

        }
        o.GetComponent<EnemyBase>().slot = slotIndex;
        o.GetComponent<EnemyBase>().level = level;
        // A track path is built only for the track way-finder type, and only when both coordinate
        // lists exist and have equal length. Every point uses the fixed height EnemyBase.Y_OFFSET.
        if (wayFinderIndex == ((int)WayFinder.WAY_FINDER_TYPE.WAY_FINDER_TYPE_TRACK) && trackx != null && trackz != null && trackx.Count == trackz.Count)
        {
            List<Vector3> path = new List<Vector3>();
            for (int i = 0; i < trackx.Count; ++i)
            {
                path.Add(new Vector3(trackx[i], EnemyBase.Y_OFFSET, trackz[i]));
            }
            o.GetComponent<WayFinder>().track = path;
        }

        if (attack >= 0)
        {
            enemyBase.minAttack = attack;
            enemyBase.maxAttack = attack;
        }
        if (moveSpeed >= 0)
        {
            enemyBase.MoveSpeed = moveSpeed;
        }
        if (rotateSpeed >= 0)
        {
            enemyBase.RotateSpeed = rotateSpeed;
        }
        if (hp > 0)
        {
            enemyBase.HP = hp;
        }
        if (chargeTime >= 0)
        {
            enemyBase.AttackChargeTime = chargeTime;
            enemyBase.ATTACK_CHARGE_TIME = chargeTime;
        }
        if (attackProb >= 0)
        {
            enemyAI.SetAttackProb(attackProb);
        }
        if (skillProb >= 0)
        {
            enemyAI.SetSkillProb(skillProb);
        }
        if (tauntProb >= 0)
        {
            enemyAI.SetTauntProb(tauntProb);
        }
        if (moveProb >= 0)
        {
            enemyAI.SetMoveProb(moveProb);
        }
        if (skillPara.Length > 0)
        {
            enemyBase.SetSkillPara(skillPara);
        }
        if (coin > 0)
        {
            enemyBase.baseCoin = coin;
        }

        // White is stored as the default tint before resetColor, so the reset applies white.
        o.GetComponent<EnemyBase>().defaultTintColor = originColor;
        o.GetComponent<EnemyBase>().resetColor();
        enemyList.Add(o);
        return o;
    }


    /// <summary>
    /// Nothing advances unless isWaitingQueueEmpty() is true and GetEnemyListNum reports no
    /// enemies. UpdateStage(0, false) runs at the end on every pass, except when the Win branch
    /// exits early.
    /// </summary>
    protected override IEnumerator waveClearCoroutine()
    {
        yield return new WaitForSeconds(0.02f);
        if (isWaitingQueueEmpty() && GetEnemyListNum(true,true) == 0)
        {
            if (Game.instance.ActiveStageId == StageAccessor.ENDLESS_STAGE_ID)
            {
                itemGetFlag = false;
                // waveCnt is increased before the checks below, so the first wave tested here is
                // 2.
                waveCnt++;
                //如果是第4或者第7波都呼叫球球
                if ((waveCnt == 4) && !Game.instance.playerData.tutorialDone[1] ||
                    ((waveCnt == 7) && !Game.instance.playerData.tutorialDone[6]))
                {
                    PlayerCtrl.Instance.CallBackBall();
                }
                //为了新手教育-显示技能提示框
                if ((waveCnt % 10 == 4) || (waveCnt % 10 == 7) || (waveCnt % 10 == 1))
                {
                    if (waveCnt < 32)
                    {
                        if (NeedRemindSkillTutorial())
                        {
                            //显示提示
                            Transform playerTr = PlayerCtrl.Instance.tr;
                            // The hint is placed at the screen position of a point 10 units ahead
                            // of the player along z.
                            Vector3 pos = new Vector3(playerTr.position.x, playerTr.position.y, playerTr.position.z + 10);
                            Vector2 pos2d = Camera.main.WorldToScreenPoint(pos);
                            TutorialManager.Instance.ShowRemindSkillTutorial(pos2d);
                        }
                        else if (NeedRemindSwitchTutorial())
                        {
                            TutorialManager.Instance.ShowRemindSwitchTutorial();
                        }
                    }
                }

                yield return new WaitForSeconds(0.1f);

                WaveDTO queueTop = null;
                if (waveWaitingQueue.Count > 0)
                {
                    queueTop = waveWaitingQueue.Peek();
                }
                int order = -1;
                if (queueTop != null)
                {
                    order = queueTop.Order;
                }

                // Waves whose Order is behind waveCnt are discarded. For example, with waveCnt 3
                // and queued Orders 1, 1, 2, 3, three waves are dropped and the wave with Order 3
                // stays at the front.
                while (order < waveCnt && waveWaitingQueue.Count > 0)
                {
                    waveWaitingQueue.Dequeue();
                    if (waveWaitingQueue.Count > 0)
                    {
                        queueTop = waveWaitingQueue.Peek();
                        order = queueTop.Order;
                    }
                }

                // If no queued wave has an Order equal to waveCnt, the inherited
                // GenerateRandomWave provides the wave instead.
                if (queueTop != null && queueTop.Order == waveCnt)
                {
                    currentWave = waveWaitingQueue.Dequeue();

                    if (currentWave.Type == (int)WaveType.bossWave)
                    {
                        WaveIndicator.Instance.PlayWaveAniamtion(WaveType.bossWave, waveCnt, null);
                    }
                    else if (currentWave.Type == (int)WaveType.normalWave)
                    {
                        WaveIndicator.Instance.PlayWaveAniamtion(WaveType.normalWave, waveCnt, null);
                    }
                }
                else
                {
                    currentWave = GenerateRandomWave();
                    if (currentWave.Type == (int)WaveType.bossWave)
                    {
                        WaveIndicator.Instance.PlayWaveAniamtion(WaveType.bossWave, waveCnt, null);
                    }
                    else if (currentWave.Type == (int)WaveType.normalWave)
                    {
                        WaveIndicator.Instance.PlayWaveAniamtion(WaveType.normalWave, waveCnt, null);
                    }
                }
                // A new best for the current cat updates stageCleared and raises the high-score
                // flag.
                if (waveCnt > Game.instance.playerData.stageCleared[Game.instance.playerData.catId])
                {
                    Game.instance.isHighScore = true;
                    Game.instance.playerData.stageCleared[Game.instance.playerData.catId] = waveCnt;
                }
            }
            else
            {
                // The stage ends as a win once waveCnt reaches the cat's cleared-stage record, but
                // only while that record is 10 or less. A record of 0 meets the test on the first
                // wave cleared.
                if (Game.instance.playerData.stageCleared[Game.instance.playerData.catId] <= 10
                    && waveCnt >= Game.instance.playerData.stageCleared[Game.instance.playerData.catId])
                {
                    Win();
                    yield break;
                }
                // Queue.Dequeue throws if waveWaitingQueue is empty, so this path relies on a wave
                // still being queued.
                currentWave = waveWaitingQueue.Dequeue();

                waveCnt++;
                Game.instance.endlessResult = waveCnt;

                if (TianTiWaveCnt < waveCnt)
                {
                    TianTiWaveCnt = waveCnt;
                }

                if (PeldaraSDKHelper.UserInfo != null)
                {
                    var userInfo = PeldaraSDKHelper.UserInfo;
                    int submittedScore = PlayerPrefs.GetInt(Config.Instance.GetTiantiBoxVersion(false) + "Tianti_SubmittedScore_" + catTypeName[Game.instance.playerData.catId] + "_" + userInfo.gameRoleID, 0);
                    int maxScore = 0;
                    // submittedScore ends up as the highest score stored for any of the four cats
                    // of this role, not the current cat's own score. For example, with stored
                    // scores of 12 and 18, reaching wave 15 sends nothing.
                    foreach (var ctn in catTypeName)
                    {
                        if (maxScore < PlayerPrefs.GetInt(Config.Instance.GetTiantiBoxVersion(false) + "Tianti_SubmittedScore_" + ctn + "_" + userInfo.gameRoleID, 0))
                        {
                            maxScore = PlayerPrefs.GetInt(Config.Instance.GetTiantiBoxVersion(false) + "Tianti_SubmittedScore_" + ctn + "_" + userInfo.gameRoleID, 0);
                        }
                    }
                    submittedScore = maxScore;
                    if (submittedScore < waveCnt)
                    {
                        // The callback reads waveCnt, a field, at the time it runs, so the value
                        // it logs and stores is whatever waveCnt holds when the response arrives.
                        // It stores only on a Success result with isSuccess equal to 1, and it
                        // writes under the current cat's key.
                        RemoteRequestCubecat.Instance.SubmitTiantiScore(
                            userInfo.gameRoleID, Convert.ToInt32(userInfo.userType), userInfo.gameRoleName, userInfo.gameRoleGender, waveCnt, string.Empty, string.Empty, 
                            catTypeName[Game.instance.playerData.catId], delegate(RemoteRequest.ResultCode result, RemoteRequestCubecat.SubmitScoreResponse response) {
                                if (result == RemoteRequest.ResultCode.Success && response.isSuccess == 1)
                                {
                                    Debug.Log("Tianti has SubmittedScore:" + submittedScore + "      waveCnt====" + waveCnt + "    userInfo.gameRoleID:" + userInfo.gameRoleID);
                                    PlayerPrefs.SetInt(Config.Instance.GetTiantiBoxVersion(false) + "Tianti_SubmittedScore_" + catTypeName[Game.instance.playerData.catId] + "_" + userInfo.gameRoleID, waveCnt);
                                }
                            }
                       );
                    }
                }
            }

            // The wave counters are reset from the queue contents after either branch, so the UI
            // shows the new wave's total.
            waveTotalEnemyCount = GetEnemyCountInQueue();
            waveEnemyLeft = waveTotalEnemyCount;
            EndlessWaveIndicator.Instance.UpdateUI();
        }
        yield return new WaitForSeconds(0.02f);
        UpdateStage(0, false);

    }

    public override void Win()
    {
        ShowResultScene(false, true);
    }

    public override void ShowResultScene(bool isRetired = false, bool isWin = false)
    {
        // The time scale is restored to 1 before the scaled two-second wait in
        // ChangeResultSceneCoroutine. A paused time scale of 0 would stop that wait from ever
        // ending.
        Time.timeScale = 1;
        if (Game.instance.playerSaveData != null)
        {
            Game.instance.playerSaveData.HP = 50;
        }
        Game.instance.endlessResult = 1;
        Game.instance.isRetired = true;
        Game.instance.isWin = isWin;
        StartCoroutine(ChangeResultSceneCoroutine());

        // Both remaining-time values are set to 100 as the result screen starts.
        addTimeLeft = 100;
        continueTimeLeft = 100;
    }

    IEnumerator ChangeResultSceneCoroutine()
    {
        yield return new WaitForSeconds(2);
        SceneManager.Instance.ChangeScene("ResultScene");
    }

    /// <summary>
    /// The background is always index 3 in this mode. Both BGM tracks are started, and the two
    /// calls differ only in which track gets true as the last argument. That choice depends on
    /// whether PlayerCtrl reports fever.
    /// </summary>
    public override void NextBgAndBgm()
    {
        bgIndex = 3;
        InitBackground();

        AudioManager.Instance.StopBgm();
        AudioManager.Instance.StopSpecialBgm();
        if (PlayerCtrl.Instance.IsFevering())
        {
            AudioManager.Instance.PlayBgm(StageManager.bgmName + bgIndex, true, 1, 0, false);
            AudioManager.Instance.PlaySpecialBgm(StageManager.feverBgmName + bgIndex, true, 1, 0, true);
        }
        else
        {
            AudioManager.Instance.PlaySpecialBgm(StageManager.feverBgmName + bgIndex, true, 1, 0, false);
            AudioManager.Instance.PlayBgm(StageManager.bgmName + bgIndex, true, 1, 0, true);
        }

    }


    /// <summary>
    /// Loads the stage JSON waves. Z values get +13.5 so they match the random waves' slot offset.
    /// </summary>
    protected override void RefactorEndlessStage()
    {
        // Each wave's slots come from slotGroups, picked by its slotGroupIndex. Duration and
        // interval are fixed at 1 and 0 whatever the JSON holds.
        JSONObject slotGroupJson = stageJson.GetField("slotGroups");
        JSONObject waveJson = stageJson.GetField("wave");

        for (int i = 0; i < waveJson.Count; ++i)
        {
            int waveId = (int)waveJson[i].GetField("id").n;
            int waveOrder = (int)waveJson[i].GetField("order").n;
            int waveType = (int)waveJson[i].GetField("type").n;
            int waveCapacity = (int)waveJson[i].GetField("capacity").n;
            int waveDuration = 1;
            int waveInterval = 0;
            WaveDTO waveDto = new WaveDTO(waveId, waveOrder, waveType, waveCapacity, waveDuration, waveInterval);

            int slotGroupIndex = (int)waveJson[i].GetField("slotGroupIndex").n;
            JSONObject slotJson = slotGroupJson[slotGroupIndex].GetField("slot");
            for (int k = 0; k < slotJson.Count; ++k)
            {
                float initx = slotJson[k].GetField("initX").f;
                float initz = slotJson[k].GetField("initZ").f + 13.5f;
                int wayFinderIndex = (int)slotJson[k].GetField("wayFinder").n;
                int acceptRow = (int)slotJson[k].GetField("acceptRow").n;
                SlotDTO slotDto = new SlotDTO(initx, initz, wayFinderIndex, acceptRow);
                JSONObject posJson = slotJson[k].GetField("track");
                for (int m = 0; m < posJson.Count; ++m)
                {
                    float posx = posJson[m].GetField("x").f;
                    float posz = posJson[m].GetField("z").f + 13.5f;
                    slotDto.trackx.Add(posx);
                    slotDto.trackz.Add(posz);
                }
                waveDto.slots.Add(slotDto);
            }

            JSONObject rowJson = waveJson[i].GetField("row");
            for (int j = 0; j < rowJson.Count; ++j)
            {
                int rowId = (int)rowJson[j].GetField("id").n;
                JSONObject enemyJson = rowJson[j].GetField("enemy");
                Queue<EnemyDTO> enemyQueue = new Queue<EnemyDTO>();
                for (int k = 0; k < enemyJson.Count; ++k)
                {
                    int enemyId = (int)enemyJson[k].GetField("id").n;
                    int enemyCost = (int)enemyJson[k].GetField("cost").n;
                    int enemyMstEnemyId = (int)enemyJson[k].GetField("mstEnemyId").n;
                    int enemyLevel = (int)enemyJson[k].GetField("level").n;
                    string enemyDropItemPrefabName = enemyJson[k].GetField("dropItemPrefabName").str;
                    int enemyDropItemProb = (int)enemyJson[k].GetField("dropItemProb").n;
                    string enemyName = enemyJson[k].GetField("name").str;
                    string enemyPrefabName = enemyJson[k].GetField("prefabName").str;
                    string enemyDescription = enemyJson[k].GetField("description").str;
                    string enemyResistence = enemyJson[k].GetField("resistence").str;
                    int enemyBulletSpeed = (int)enemyJson[k].GetField("bulletSpeed").n;
                    float enemyBulletLifeTime = 8f;
                    string enemyImpactDamageEff = "VFX_Transport";
                    EnemyDTO enemyDto = new EnemyDTO(enemyId, enemyCost, enemyMstEnemyId, enemyLevel, enemyDropItemPrefabName, enemyDropItemProb,
                         enemyName, enemyPrefabName, enemyDescription, enemyResistence, enemyBulletSpeed,
                        enemyBulletLifeTime, enemyImpactDamageEff);
                    enemyQueue.Enqueue(enemyDto);
                }
                // Rows are keyed by row id, and Dictionary.Add throws on a duplicate id within one
                // wave.
                waveDto.queueTable.Add(rowId, enemyQueue);
            }
            // Waves are queued in JSON order, so InitStage's random waves come after them.
            waveWaitingQueue.Enqueue(waveDto);
        }
        EndlessWaveIndicator.Instance.UpdateUI();
    }

    /// <summary>
    /// Running out of time is handled as a win, through Win and ShowResultScene(false, true).
    /// </summary>
    public override void OnTimeOut()
    {
        Win();
    }

    int GetHpByWave(int wave)
    {
        var OPLv = Game.instance.playerData.stageCleared[Game.instance.playerData.catId];
        // The arithmetic is integer. wave × wave / 2 drops the fraction, and the multiplier is
        // record / 10 + 1 truncated. With a record of 0, wave 3 gives 10 × 4 × 1 + 30 = 70; a
        // record of 10 doubles the first part.
        return 10 * (wave * wave / 2) * (int)((OPLv) / 10f + 1) + 30;
    }

    int GetBulletSpeedByWave(int waveIndex)
    {
        var OPLv = Game.instance.playerData.stageCleared[Game.instance.playerData.catId];
        // For example, wave 5 with a record of 25 gives 10 × 5 × 3 = 150.
        return  10 * waveIndex * (int)((OPLv) / 10f + 1);
    }

    int GetLevel(int waveIndex)
    {
        // Addition binds before the comparison, so this is 1 + waveIndex / 10 capped at 5. Wave 9
        // gives 1, wave 10 gives 2, and wave 45 gives 5.
        return 1 + waveIndex / 10 > 5 ? 5 : 1 + waveIndex / 10;
    }

    protected WaveDTO GenerateRandomTianTiWave(int waveIndex)
    {
        // The integer Range excludes its upper bound, so a wave holds 6 to 10 enemies.
        int waveCapacity = UnityEngine.Random.Range(6, 11);
        bool hasBoss = false;
        bool BossIsUFO2 = false;

        // A float draw in 0 to 5 above 4.3 gives a boss about 14% of the time. This first
        // GenRandomEnemy call only tests for UFO2, and a UFO2 result shrinks the wave to that
        // single boss.
        if (UnityEngine.Random.Range(0, 5.0f) > 4.3f)
        {
            hasBoss = true;
            if (GenRandomEnemy(true) == "enemyBossUFO2")
            {
                BossIsUFO2 = true;
                waveCapacity = 1;
            }
        }
        WaveDTO waveDto = new WaveDTO(waveCnt, waveCnt, 0, waveCapacity, 0, 0);
        // There are 15 grid points, with x from -30 to 30 and z at 0, 30 or 60. Index 7 is (0,
        // 30), the centre.
        int[,] indexShuffle = new int[,] {{-30, 0} , {-20, 0} , {0, 0} , {20, 0} , {30, 0} ,
            {-30, 30} , {-20, 30} , {0, 30} , {20, 30} , {30, 30} ,
            {-30, 60} , {-20, 60} , {0, 60} , {20, 60} , {30, 60} ,};
        List<int> shuffleList = new List<int>();
        for (int i = 0; i < 15; ++i)
        {
            shuffleList.Add(i);
        }

        bool hasBoomedBoss = false;
        for (int i = 0; i < waveCapacity; ++i)
        {
            // Used entries are removed from shuffleList, so no two slots share a grid point. At
            // most 10 slots are needed, so the 15 points never run out.
            int shuffleListIndex = UnityEngine.Random.Range(0, shuffleList.Count);

            if (hasBoss && !hasBoomedBoss)
            {
                // The boss slot is chosen first, while the list is still full, so index 7 is grid
                // point 7, the centre.
                shuffleListIndex = 7;
                hasBoomedBoss = true;
            }
            SlotDTO slot = new SlotDTO(indexShuffle[shuffleList[shuffleListIndex], 0], indexShuffle[shuffleList[shuffleListIndex], 1] + 13.5f, 4, 1);

            if (!hasBoss)
            {
                for (int j = 0; j < 2; ++j)
                {
                    // Range(-1, 2) gives -1, 0 or 1, so each of the two track points lies 0 or 5
                    // units from the grid point on each axis.
                    float x = indexShuffle[shuffleList[shuffleListIndex], 0] + UnityEngine.Random.Range(-1, 2) * 5;
                    float z = indexShuffle[shuffleList[shuffleListIndex], 1] + UnityEngine.Random.Range(-1, 2) * 5;
                    slot.trackx.Add(x);
                    slot.trackz.Add(z);

                }
            }
            waveDto.slots.Add(slot);
            shuffleList.Remove(shuffleList[shuffleListIndex]);
        }

        // The stats come from waveIndex, not waveCnt, so each queued wave gets stronger in turn.
        int bulletSpeed = GetBulletSpeedByWave(waveIndex);
        int hp = GetHpByWave(waveIndex);

        Queue<EnemyDTO> enemyQueue = new Queue<EnemyDTO>();

		bool sendHeart = false;
        for (int i = 0; i < waveCapacity; ++i)
        {
            if (BossIsUFO2)
            {
                enemyQueue.Enqueue(new EnemyDTO(999, 2, 1, 1, "ItemRecover", 0, "haha",
                "enemyBossUFO2", "blah", "[0,0,0,0]", bulletSpeed, 12f, "VFX_Transport", 10, 20f, 20f, hp, 5, 70, 20, 10, 0, string.Empty, 20*waveIndex));
					sendHeart = true;
                break;
            }

          // sendHeart becomes true after the first enqueue, so only the first enemy of a boss wave
          // is drawn from the boss pool and given id 999. The removeUFO2 flag keeps UFO2 out of
          // that pool.
          string enemyPrefabName = GenRandomEnemy(hasBoss && !sendHeart, true);
            int attack = 0;
            string para = string.Empty;
            if (enemyPrefabName == "enemyBattleArmor")
            {
                attack = 20;
                para = "5,0.5";
            }
            if (enemyPrefabName == "enemyRecoverLittleUFO")
            {
                attack = 0;
                para = "12,0.2";
            }
            if (enemyPrefabName == "enemyPoisonRobot")
            {
                attack = 20;
                para = "6,0.6";
            }
            if (enemyPrefabName == "enemyChemicalBattleArmor")
            {
                attack = 20;
                para = "5,0.5";
            }
            // hasBoss stays true for the whole loop, so every "enemyBlackCat" in a boss wave gets
            // attack 40, not only the first.
            if (hasBoss && enemyPrefabName == "enemyBlackCat")
            {
                attack = 40;
                para = "4";
            }

            int level = GetLevel(waveIndex);
            enemyQueue.Enqueue(new EnemyDTO(hasBoss && !sendHeart ? 999 : 1, 2, 1, level, "ItemRecover", 0, "haha",
                enemyPrefabName, "blah", "[0,0,0,0]", bulletSpeed, 12f, "VFX_Transport", 10, 20f, 20f, hp, 5, 70, 20, 10, attack, para, 20*waveIndex));
				sendHeart = true;
        }

        Dictionary<int, Queue<EnemyDTO>> queueTable = new Dictionary<int, Queue<EnemyDTO>>();
        // At least one enemy is always enqueued, which sets sendHeart, so the key here is 1 in
        // every case.
        queueTable.Add(hasBoss && !sendHeart ? 999 : 1, enemyQueue);
        waveDto.queueTable = queueTable;

        return waveDto;
    }

    string GenRandomEnemy(bool IsBoss, bool removeUFO2 = false)
    {
        string[] enemyNamePool = new string[]{"enemyBlackCatDummy", "enemyLittleUFO", "enemyBlackCatSoldier", "enemyBlackCat",
                                        "enemyRecoverLittleUFO", "enemyRobot", "enemyBattleArmor", "enemyBeamLittleUFO", "enemyPoisonRobot",
                                        "enemyPunchRobot", "enemyBlackCatDummyBlock", "enemyChemicalBattleArmor", "enemyCommanderBattleArmor", "enemySteelRobot" ,"enemySteelBattleArmor"};
        // With removeUFO2, entry 1 becomes a second "enemyBlackCat". With a bossRandomMax of 2 the
        // boss is then always enemyBlackCat, and with 1 (fewer than 11 stages unlocked) it is
        // enemyBlackCat in every case.
        string[] bossNamePool = new string[]{"enemyBlackCat", removeUFO2 ? "enemyBlackCat": "enemyBossUFO2", "enemyRobotBoss", "enemyBattleArmorBoss", "enemyBeamLittleUFOBoss", "enemyPoisonRobotBoss", 
                "enemyChemicalBattleArmorBoss", "enemyBossUFO1", "enemyPunchRobotBoss", "enemyCommanderBattleArmorBoss","enemySteelRobotBoss","enemySteelBattleArmorBoss"};

        var maxStageUnlocked = Game.instance.playerData.stageUnlocked[Game.instance.playerData.catId];
        // The thresholds are checked in rising order, and later ones overwrite earlier ones. For
        // example, 21 unlocked stages end at indexRandomMax 8 and bossRandomMax 5.
        if (maxStageUnlocked >= 11)
        {
            indexRandomMax = 6;
            bossRandomMax = 2;
        }
        if (maxStageUnlocked >= 14)
        {
            bossRandomMax = 3;
        }
        if (maxStageUnlocked >= 17)
        {
            indexRandomMax = 7;
            bossRandomMax = 4;
        }
        if (maxStageUnlocked >= 21)
        {
            indexRandomMax = 8;
            bossRandomMax = 5;
        }
        if (maxStageUnlocked >= 24)
        {
            indexRandomMax = 11;
            bossRandomMax = 6;
        }
        if (maxStageUnlocked >= 27)
        {
            bossRandomMax = 7;
        }
        if (maxStageUnlocked >= 31)
        {
            bossRandomMax = 8;
        }
        if (maxStageUnlocked >= 34)
        {
            indexRandomMax = 12;
            bossRandomMax = 9;
        }
        if (maxStageUnlocked >= 37)
        {
            indexRandomMax = 13;
            bossRandomMax = 10;
        }
        if (maxStageUnlocked >= 41)
        {
            indexRandomMax = 14;
            bossRandomMax = 11;
        }
        if (maxStageUnlocked >= 44)
        {
            indexRandomMax = 15;
            bossRandomMax = 12;
        }

        int index = 0;
        int indexBoss = 0;

        // Above 9.05 (about 9.5%): any of the first 14 enemies. Between 6.6 and 9.05: the newest
        // unlocked enemy. Otherwise: uniform over the unlocked ones. Index 14 is drawn only from 44
        // unlocked stages on.
        float rand = UnityEngine.Random.Range(0, 10.0f);
        if (rand > 9.05f)
        {
            index = UnityEngine.Random.Range(0, 14);
        }
        else if (rand > 6.6f)
        {
            index = indexRandomMax-1;
        }
        else
        {
            index = UnityEngine.Random.Range(0, indexRandomMax);
        }
        // Both indexes are drawn on every call, and IsBoss only decides which of the two pools is
        // read.
        indexBoss = UnityEngine.Random.Range(0, bossRandomMax);

        string randomEnemyName = string.Empty;
        if (IsBoss)
        {
            randomEnemyName = bossNamePool[indexBoss];
        }
        else
        {
            randomEnemyName = enemyNamePool[index];
        }
        return randomEnemyName;
    }
}
