using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    // An endless run from the start: waves, batting, hits, deaths, wave clear, checkpoint win and loss.
    public class RunTests
    {
        private const string Popup = "UI/ScreenUI_Canvas/Panel_result";

        [Fact]
        public void ARunFromTheStartBatsAtEnemiesAndClearsWavesToACheckpointWin()
        {
            Field.FirstGame();
            Assert.Equal(new[] { 2, 3, 4, 5, 6, 7, 8, 10, 20, 30, 40, 50 }, StageManager.Instance.waveWaitingQueue.Select(w => w.Order));
            List<EnemyBase> first = Field.Enemies();
            Assert.Equal(new[] { 0, 1, 2, 3 }, first.Select(e => e.slot).OrderBy(i => i));
            foreach (EnemyBase e in first)
            {
                SlotDTO slot = StageManager.Instance.currentWave.slots[e.slot];
                Assert.Equal(slot.InitZ, e.transform.position.z, 3);
                Assert.InRange(e.transform.position.x, slot.Trackx.Min(), slot.Trackx.Max());
            }
            Field.Aim(() => first.Any(e => e && e.HP < e.maxHP));
            EnemyBase hit = first.First(e => e.HP < e.maxHP);
            Assert.Equal((float)hit.HP / hit.maxHP, Field.Bar(hit), 3);
            Assert.NotEmpty(Field.Labels());
            Assert.True(first.Any(e => e && e.transform.position.x != StageManager.Instance.currentWave.slots[e.slot].InitX));

            List<int> waves = new List<int>();
            Field.Aim(() =>
            {
                if (!waves.Contains(StageManager.Instance.waveCnt))
                {
                    waves.Add(StageManager.Instance.waveCnt);
                }
                return false;
            });
            TestGame.Run("step 300");
            Assert.Equal("ResultScene", Application.loadedLevelName);
            Assert.Equal(new[] { 1, 2, 3, 4 }, waves);
            Assert.True(Game.instance.isWin);
            Assert.Equal(4, Game.instance.endlessResult);
            Assert.Equal(18, Game.instance.stagePlayData.stageEnemyCount.Values.Sum());
            Assert.Equal(18, Game.instance.stagePlayData.StageCoin);
        }

        // Two enemies die, their slots take the last two of the queue, and the other two die before
        // those appear: the wave waits for them and counts them as left. The second two hits' effects,
        // from the pool, emit as the first two did.
        [Fact]
        public void TheWaveWaitsForEnemiesTakenFromTheQueueBeforeTheyAppear()
        {
            Field.FirstGame();
            List<EnemyBase> first = Field.Enemies();
            Field.Kill(first[0], first[1]);
            TestGame.Run("step 65");
            Assert.Equal(0, StageManager.Instance.GetEnemyCountInQueue());
            Assert.Equal("4/6", Field.Text("EndlessWaveIndicator/Enemy"));
            Field.Kill(first[2], first[3]);
            Assert.Equal(2, Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name == "VFX_HitEnemy(Clone)" && p.gameObject.activeInHierarchy && p.enableEmission));
            TestGame.Run("step 65");
            Assert.Equal(1, StageManager.Instance.waveCnt);
            Assert.Equal("2/6", Field.Text("EndlessWaveIndicator/Enemy"));
            TestGame.Run("step 30");
            List<EnemyBase> last = Field.Enemies();
            Assert.Equal(2, last.Count);
            Field.Kill(last.ToArray());
            TestGame.Run("step 200");
            Assert.Equal(2, StageManager.Instance.waveCnt);
            Assert.Equal(6, Game.instance.stagePlayData.stageEnemyCount["enemyLittleUFO"]);
        }

        // A kill frees the enemy's slot for the next of the queue, counts the kill, its coin and score
        // (its HP), and rolls its drop.
        [Fact]
        public void AKillFreesItsSlotForTheQueueCountsItAndRollsItsDrop()
        {
            Field.FirstGame();
            EnemyBase e = Field.Enemies()[0];
            e.dropItemPrefabName = "ItemRecover";
            e.dropItemProb = 100;
            Field.Kill(e);
            Assert.Equal(1, StageManager.Instance.waveLogData.enemyKilledCnt);
            Assert.Equal(1, Game.instance.stagePlayData.StageCoin);
            Assert.Equal(30, Game.instance.stagePlayData.StageScore);
            Assert.Single(Object.FindObjectsOfType<ItemRecover>());
            TestGame.Run("step 65");
            Assert.Equal(1, StageManager.Instance.GetEnemyCountInQueue());
            TestGame.Run("step 60");
            Assert.Contains(Field.Enemies(), n => n.slot == e.slot);
        }

        // A hit takes its damage, twice on a critical; armour halves it on the body, a weak point takes
        // half as much again. Each shows its label.
        [Theory]
        [InlineData(false, false, 5, "5")]
        [InlineData(true, false, 10, "10")]
        [InlineData(false, true, 15, "15")]
        public void AHitIsDoubledWhenCriticalAndArmourSparesOnlyTheWeakPoint(bool critical, bool weak, int damage, string label)
        {
            Field.FirstGame();
            EnemyBase e = Field.Spawn("enemySteelRobot", new Vector3(0f, 6f, 10f));
            int hp = e.HP;
            e.TakeDamage(10, critical, e.transform.position, e.transform.position, weak, true, false);
            Assert.Equal(hp - damage, e.HP);
            Text shown = Field.Labels().Last();
            Assert.Equal(label, shown.text);
            Assert.Equal(critical, shown.transform.FindChild("Critical").GetComponent<Text>().enabled);
        }

        // Waves ending in 1, 4 or 7 below 52 are checkpoints: clearing the wave before one wins to the
        // result scene; other waves go on.
        [Theory]
        [InlineData(3, true)]
        [InlineData(4, false)]
        [InlineData(53, false)]
        public void ClearingTheWaveBeforeACheckpointWinsOthersGoOn(int wave, bool win)
        {
            Field.FirstGame();
            StageManager.Instance.waveCnt = wave;
            foreach (Queue<EnemyDTO> q in StageManager.Instance.currentWave.queueTable.Values)
            {
                q.Clear();
            }
            Field.Kill(Field.Enemies().ToArray());
            TestGame.Run("step 200");
            Assert.Equal(wave + 1, StageManager.Instance.waveCnt);
            Assert.Equal(win, MainGameCtrl.instance.state == MainGameCtrl.GAME_STATE.NEW_WIN);
            TestGame.Run("step 200");
            Assert.Equal(win ? "ResultScene" : "GameScene", Application.loadedLevelName);
            if (!win)
            {
                Assert.NotEmpty(Field.Enemies());
            }
        }

        // Batted straight up and left to bullets, the clock held, the cat dies: the continue popup opens
        // over the frozen run; giving up there ends the run to the result scene.
        [Fact]
        public void HpZeroOpensTheContinuePopupAndGivingUpEndsTheRun()
        {
            Field.FirstGame();
            TimeIndicator.Instance.PauseCountDown();
            for (int i = 0; i < 80 && PlayerCtrl.Instance.hp > 0; i++)
            {
                TestGame.Run("swipe 540 560 540 1200", "step 150");
            }
            TestGame.Run("step 90");
            Assert.Equal(MainGameCtrl.GAME_STATE.OVER, MainGameCtrl.instance.state);
            Assert.Equal(0f, Time.timeScale);
            Assert.NotNull(GameObject.Find(Popup));
            Assert.Equal(LocalizationManager.dictionary["ingame_revive_title"], Field.Text("Panel_result/Base/Text"));
            Field.GiveUp();
        }

        [Fact]
        public void TimeRunningOutOpensTheAddTimePopupAndGivingUpEndsTheRun()
        {
            Field.FirstGame();
            TimeIndicator.Instance.SetCountDown(2f);
            TestGame.Run("step 150");
            Assert.Equal(0f, Time.timeScale);
            Assert.NotNull(GameObject.Find(Popup));
            Assert.Equal(LocalizationManager.dictionary["ingame_continue_title"], Field.Text("Panel_result/Base/Text"));
            Field.GiveUp();
        }
    }

    // The battle field of a first run, seen and handled as the tests need.
    internal static class Field
    {
        // A first start with a fixed seed, through the comic into the run, until wave 1's first four
        // enemies are on the field.
        internal static void FirstGame()
        {
            TestGame.Start();
            UnityEngine.Random.InitState(12);
            TestGame.Run("tap 540 960", "step 200", "tap 540 960", "press Comic/SkipButton", "step 300");
            Assert.Equal(4, Enemies().Count);
        }

        internal static List<EnemyBase> Enemies()
        {
            return StageManager.Instance.enemyList.Cast<GameObject>().Where(o => o).Select(o => o.GetComponent<EnemyBase>()).ToList();
        }

        // An enemy as a summon brings it (no slot), staying where it is put.
        internal static EnemyBase Spawn(string name, Vector3 pos)
        {
            GameObject o = StageManager.Instance.CreateEnemy(1, name, pos, Quaternion.LookRotation(Vector3.back), 1, 3, 1, 0, "", 0);
            TestGame.Run("step 1");
            return o.GetComponent<EnemyBase>();
        }

        // Hits that kill, as a ball's.
        internal static void Kill(params EnemyBase[] enemies)
        {
            foreach (EnemyBase e in enemies)
            {
                e.TakeDamage(9999, false, e.transform.position, e.transform.position, false, true, false);
            }
        }

        // Taps the ball at the nearest enemy whenever it waits in the batting zone, closes tutorials,
        // until done or the run ends.
        internal static void Aim(System.Func<bool> done)
        {
            for (int i = 0; i < 4000 && Application.loadedLevelName == "GameScene" && !done(); i++)
            {
                BallCtrl ball = PlayerCtrl.Instance.getCurrentBall();
                EnemyBase target = Enemies().Where(e => !e.IsDying).OrderBy(e => e.transform.position.z).FirstOrDefault();
                if (Time.timeScale == 0f && TutorialManager.Instance.IsShowingTutorial)
                {
                    TestGame.Run("tap 540 1500");
                }
                else if (target != null && ball.tr.position.z < -20f && ball.canSwipe && Time.timeScale > 0f)
                {
                    Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
                    TestGame.Run("tap " + (int)p.x + " " + (int)p.y);
                }
                else
                {
                    TestGame.Run("step 2");
                }
            }
        }

        internal static float Bar(EnemyBase e)
        {
            return Object.FindObjectsOfType<EnemyIndicatorControl>()
                .Select(b => b.transform)
                .First(b => (b.position - e.transform.position - new Vector3(0f, 0f, 6f)).sqrMagnitude < 0.01f)
                .FindChild("HP_Quantity").GetComponent<Image>().fillAmount;
        }

        internal static List<Text> Labels()
        {
            return GameObject.Find("UI/ScreenUI_Canvas/Labels").GetComponentsInChildren<Text>()
                .Where(t => t.name == "Number" && t.gameObject.activeInHierarchy).ToList();
        }

        internal static string Text(string path)
        {
            return GameObject.Find("UI/ScreenUI_Canvas/" + path).GetComponent<Text>().text;
        }

        // Exit on the popup: the lose or time-out banner, then the result scene.
        internal static void GiveUp()
        {
            TestGame.Run("press UI/ScreenUI_Canvas/Panel_result/Base/Exit", "step 400");
            Assert.Equal("ResultScene", Application.loadedLevelName);
            Assert.False(Game.instance.isWin);
        }
    }
}
