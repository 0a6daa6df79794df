/*
 * Runs a fixed stage as a StageManager subclass. InitStage resets play data, starts at wave 1,
 * loads stage 65534 and calls RefactorEndlessStage, which turns its JSON waves into WaveDTOs in
 * waveWaitingQueue. Each time waveClearCoroutine finds the field cleared, it picks the next wave
 * from the front of that queue or generates a random one, updates counters and the wave UI, and
 * then calls UpdateStage. CreateEnemy spawns and configures enemies into enemyList. Win and
 * ShowResultScene record the result in Game.instance and change to ResultScene after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StaffStageManager : StageManager {
    public override void InitStage() {
        Game.instance.stagePlayData.resetStageData();
        // The count starts at 1 and waveClearCoroutine increments it before choosing a wave, so
        // the first wave chosen there is order 2.
        this.waveCnt = 1;
        this.stageJson = stageAccessor.getStageInfoById(65534);
        EventLog.StartLevel("-2");
        RefactorEndlessStage();
    }
    
    public override GameObject CreateEnemy(int id, string prefabName, Vector3 pos, Quaternion rot, int cost, int wayFinderIndex, int level, int bulletSpeed, string dropItemPrefabName, int dropItemProb, List<float> trackx = null, List<float> trackz = null, int slotIndex = -1, int attack = -1, float moveSpeed = -1, float rotateSpeed = -1, int hp = -1, float chargeTime = -1, int attackProb = -1, int moveProb = -1, int tauntProb = -1, int skillProb = -1, string skillPara = "", int coin = -1) {
        Color defaultTintColor = new Color(1, 1, 1, 1);
        // The prefab is instantiated first and then configured, so its table lengths can be used
        // to limit the level.
        GameObject instance = (GameObject)GameObject.Instantiate(LoadManager.LoadEnemyPrefab(prefabName), pos, rot);
        // Levels above the table length are clamped to the last entry; for example, level 9 with
        // five HP entries becomes 5.
        if (level > instance.GetComponent<EnemyBase>().HPMaxTable.Length) {
            level = instance.GetComponent<EnemyBase>().HPMaxTable.Length;
        }
        instance.GetComponent<EnemyBase>().id = id;
        instance.GetComponent<EnemyBase>().cost = cost;
        instance.GetComponent<EnemyBase>().enemyName = prefabName;
        instance.GetComponent<EnemyBase>().wayFinderIndex = wayFinderIndex;
        // Tables are read at level - 1, so level must be at least 1; level 0 throws here.
        instance.GetComponent<EnemyBase>().minAttack = instance.GetComponent<EnemyBase>().minAttackTable[level - 1];
        instance.GetComponent<EnemyBase>().maxAttack = instance.GetComponent<EnemyBase>().maxAttackTable[level - 1];
        instance.GetComponent<EnemyBase>().HP = instance.GetComponent<EnemyBase>().HPMaxTable[level - 1];
        // An empty drop prefab name or a non-positive drop probability leaves the prefab's own
        // values in place.
        if (dropItemPrefabName.Length > 0) {
            instance.GetComponent<EnemyBase>().dropItemPrefabName = dropItemPrefabName;
        }
        if (dropItemProb > 0) {
            instance.GetComponent<EnemyBase>().dropItemProb = dropItemProb;
        }
        instance.GetComponent<EnemyBase>().slot = slotIndex;
        instance.GetComponent<EnemyBase>().level = level;
        // A custom track is used only for way finder 4, and only when both coordinate lists are
        // present and equal in length. Each point takes its height from EnemyBase.Y_OFFSET.
        if (wayFinderIndex == 4 && trackx != null && trackz != null && trackx.Count == trackz.Count) {
            List<Vector3> track = new List<Vector3>();
            for (int i = 0; i < trackx.Count; i++) {
                track.Add(new Vector3(trackx[i], EnemyBase.Y_OFFSET, trackz[i]));
            }
            instance.GetComponent<WayFinder>().track = track;
        }
        instance.GetComponent<EnemyBase>().defaultTintColor = defaultTintColor;
        instance.GetComponent<EnemyBase>().resetColor();
        this.enemyList.Add(instance);
        return instance;
    }
    
    /// <summary>
    /// Waits three seconds and then advances only if the waiting check passes and
    /// GetEnemyListNum(true, true) reports zero. The final two-second wait and UpdateStage call run
    /// in every case.
    /// </summary>
    protected override IEnumerator waveClearCoroutine() {
        yield return new WaitForSeconds(3f);
        if (isWaitingQueueEmpty() && GetEnemyListNum(true, true) == 0) {
            if (Game.instance.ActiveStageId == StageAccessor.ENDLESS_STAGE_ID) {
                itemGetFlag = false;
                waveCnt++;
                // The ball is called back when the wave count reaches 4 or 7 while the matching
                // tutorial flag, index 1 or index 6, is still unset.
                if ((waveCnt == 4 && !Game.instance.playerData.tutorialDone[1]) || (waveCnt == 7 && !Game.instance.playerData.tutorialDone[6])) {
                    PlayerCtrl.Instance.CallBackBall();
                }
                // Reminders can appear only on waves 4, 7, 11, 14, 17, 21, 24, 27 and 31, because
                // the remainder by 10 must be 1, 4 or 7 and the count must stay below 32. The
                // skill reminder takes priority over the switch reminder.
                if (waveCnt % 10 == 4 || waveCnt % 10 == 7 || waveCnt % 10 == 1) {
                    if (waveCnt < 32) {
                        if (NeedRemindSkillTutorial()) {
                            Transform playerTr = PlayerCtrl.Instance.tr;
                            // The point 10 units ahead of the player in z is projected to the
                            // screen to place the skill reminder.
                            Vector3 pos = new Vector3(playerTr.position.x, playerTr.position.y, playerTr.position.z + 10);
                            Vector2 pos2d = Camera.main.WorldToScreenPoint(pos);
                            TutorialManager.Instance.ShowRemindSkillTutorial(pos2d);
                        } else if (NeedRemindSwitchTutorial()) {
                            TutorialManager.Instance.ShowRemindSwitchTutorial();
                        }
                    }
                }
                yield return new WaitForSeconds(1f);
                WaveDTO queueTop = null;
                if (waveWaitingQueue.Count > 0) {
                    queueTop = waveWaitingQueue.Peek();
                }
                int order = -1;
                if (queueTop != null) {
                    order = queueTop.Order;
                }
                // Queued waves whose Order is behind the current count are discarded. With orders
                // 2, 3, 5 and a count of 4, waves 2 and 3 are dropped and wave 5 stays at the
                // front. Because 5 does not equal 4, a random wave is generated instead.
                while (order < waveCnt && waveWaitingQueue.Count > 0) {
                    waveWaitingQueue.Dequeue();
                    if (waveWaitingQueue.Count > 0) {
                        queueTop = waveWaitingQueue.Peek();
                        order = queueTop.Order;
                    }
                }
                // If the queue ran empty, queueTop still refers to the last wave removed, whose
                // Order is below the count, so this check fails and a random wave is used.
                if (queueTop != null && queueTop.Order == waveCnt) {
                    this.currentWave = waveWaitingQueue.Dequeue();
                    // Type 1 plays the boss animation and type 0 plays the normal one; any other
                    // type plays none.
                    if (currentWave.Type == 1) {
                        WaveIndicator.Instance.PlayWaveAniamtion(WaveType.bossWave, waveCnt);
                    } else if (currentWave.Type == 0) {
                        WaveIndicator.Instance.PlayWaveAniamtion(WaveType.normalWave, waveCnt);
                    }
                } else {
                    this.currentWave = GenerateRandomWave();
                    if (currentWave.Type == 1) {
                        WaveIndicator.Instance.PlayWaveAniamtion(WaveType.bossWave, waveCnt);
                    } else if (currentWave.Type == 0) {
                        WaveIndicator.Instance.PlayWaveAniamtion(WaveType.normalWave, waveCnt);
                    }
                }
                // The best wave is stored for each cat id, and passing it marks a high score.
                if (waveCnt > Game.instance.playerData.stageCleared[(int)Game.instance.playerData.catId]) {
                    Game.instance.isHighScore = true;
                    Game.instance.playerData.stageCleared[(int)Game.instance.playerData.catId] = waveCnt;
                }
            } else {
                // Outside the endless stage id, the count is not changed and the next queued wave
                // is taken as it is.
                this.currentWave = this.waveWaitingQueue.Dequeue();
            }
            // Both counters start from the number of enemies in the queue, so waveEnemyLeft begins
            // equal to the total.
            waveTotalEnemyCount = GetEnemyCountInQueue();
            waveEnemyLeft = waveTotalEnemyCount;
            EndlessWaveIndicator.Instance.UpdateUI();
        }
        yield return new WaitForSeconds(2f);
        UpdateStage(0f, false);
    }
    
    public override void Win() {
        this.ShowResultScene(false, true);
    }


    /// <summary>
    /// The isRetired argument does not reach Game.instance: isRetired is always set true and
    /// endlessResult is set to 1, and only isWin is passed on.
    /// </summary>
    public override void ShowResultScene(bool isRetired = false, bool isWin = false) {
        AchievementManager.Instance.SetAchiveMaxCnt("staff_cnt", 1);
        Game.instance.endlessResult = 1;
        Game.instance.isRetired = true;
        Game.instance.isWin = isWin;
        StartCoroutine(ChangeResultSceneCoroutine());
        
    }
    
    private IEnumerator ChangeResultSceneCoroutine() {
        yield return new WaitForSeconds(2f);
        SceneManager.Instance.ChangeScene("ResultScene");
    }
    
    /// <summary>
    /// The background and music are fixed to index 3. Both tracks are started, and the last
    /// argument is true for the fever track while the player is fevering and for the normal track
    /// otherwise.
    /// </summary>
    public override void NextBgAndBgm() {
        this.bgIndex = 3;
        this.InitBackground();
        AudioManager.Instance.StopBgm();
        AudioManager.Instance.StopSpecialBgm();
        if (PlayerCtrl.Instance.IsFevering()) {
            AudioManager.Instance.PlayBgm(bgmName + bgIndex, true, 1, 0, false);
            AudioManager.Instance.PlaySpecialBgm(feverBgmName + bgIndex, true, 1, 0, true);
        } else {
            AudioManager.Instance.PlaySpecialBgm(feverBgmName + bgIndex, true, 1, 0, false);
            AudioManager.Instance.PlayBgm(bgmName + bgIndex, true, 1, 0, true);
        }
    }
    
    /// <summary>
    /// Waves are enqueued in the order they appear in the JSON, not sorted by order. Because
    /// waveClearCoroutine only compares the front of the queue, this file order decides which waves
    /// match.
    /// </summary>
    protected override void RefactorEndlessStage() {
        JSONObject slotGroups = stageJson.GetField("slotGroups");
        JSONObject waveGroup = stageJson.GetField("wave");
        for (int i = 0; i < waveGroup.Count; i++) {
            WaveDTO waveDto = new WaveDTO((int)waveGroup[i].GetField("id").n, (int)waveGroup[i].GetField("order").n, (int)waveGroup[i].GetField("type").n, (int)waveGroup[i].GetField("capacity").n, 1);
            int slotGroupIndex = (int)waveGroup[i].GetField("slotGroupIndex").n;
            JSONObject slotGroup = slotGroups[slotGroupIndex].GetField("slot");
            for (int j = 0; j < slotGroup.Count; j++) {
                // The initial z and every track z are shifted by the same 13.5, which keeps each
                // slot aligned with its own track.
                SlotDTO slotDTO = new SlotDTO(slotGroup[j].GetField("initX").f, slotGroup[j].GetField("initZ").f + 13.5f, (int)slotGroup[j].GetField("wayFinder").n, (int)slotGroup[j].GetField("acceptRow").n);
                JSONObject track = slotGroup[j].GetField("track");
                for (int k = 0; k < track.Count; k++) {
                    float x = track[k].GetField("x").f;
                    float z = track[k].GetField("z").f + 13.5f;
                    slotDTO.trackx.Add(x);
                    slotDTO.trackz.Add(z);
                }
                waveDto.slots.Add(slotDTO);
            }
            JSONObject rows = waveGroup[i].GetField("row");
            // Each row's enemies are kept in a first-in, first-out queue stored under the row id.
            for (int j = 0; j < rows.Count; j++) {
                int rowId = (int)rows[j].GetField("id").n;
                JSONObject enemies = rows[j].GetField("enemy");
                Queue<EnemyDTO> queue = new Queue<EnemyDTO>();
                for (int k = 0; k < enemies.Count; k++) {
                    EnemyDTO enemyDTO = new EnemyDTO((int)enemies[k].GetField("id").n, (int)enemies[k].GetField("cost").n, (int)enemies[k].GetField("mstEnemyId").n, (int)enemies[k].GetField("level").n, enemies[k].GetField("dropItemPrefabName").str, (int)enemies[k].GetField("dropItemProb").n, enemies[k].GetField("name").str, enemies[k].GetField("prefabName").str, enemies[k].GetField("description").str, enemies[k].GetField("resistence").str, (int)enemies[k].GetField("bulletSpeed").n);
                    queue.Enqueue(enemyDTO);
                }
                waveDto.queueTable.Add(rowId, queue);
            }
            this.waveWaitingQueue.Enqueue(waveDto);
        }
        EndlessWaveIndicator.Instance.UpdateUI();
    }
}
