using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    // The balls and their skills, ball switch and recall, in a run from the start.
    public class BallTests
    {
        private const string SwitchButton = "UI/ScreenUI_Canvas/BallSwitchIndicator/Button";

        // A first start whose profile equips these balls (exp = upgrades of the first) and cat, through
        // the comic into the run, until its first enemies are on the field.
        internal static void Battle(int first, int second = -1, int cat = 0, int exp = 0)
        {
            TestGame.Start();
            PlayerData data = Game.instance.playerData;
            data.ball[first] = new BallData(exp, 0);
            if (second >= 0)
            {
                data.ball[second] = new BallData(0, 0);
            }
            data.firstBallId = first;
            data.secondBallId = second;
            data.catId = cat;
            TestGame.Run("tap 540 960", "step 200", "tap 540 960", "press Comic/SkipButton", "step 200");
            for (int i = 0; i < 60 && (Enemies().Count < 3 || MainGameCtrl.instance.state != MainGameCtrl.GAME_STATE.PLAYING); i++)
            {
                TestGame.Run("step 10");
            }
            Assert.Equal("GameScene", Application.loadedLevelName);
            Assert.NotEmpty(Enemies());
        }

        internal static BallCtrl Ball()
        {
            return PlayerCtrl.Instance.getCurrentBall();
        }

        internal static List<EnemyBase> Enemies()
        {
            return StageManager.Instance.enemyList.Cast<GameObject>().Where(o => o).Select(o => o.GetComponent<EnemyBase>()).ToList();
        }

        // SP as hits give it, then the cat is tapped.
        internal static void Launch(float sp)
        {
            PlayerCtrl.Instance.AddSp(sp);
            TestGame.Run("step 5", "tap 540 437");
        }

        // A bullet as an enemy fires it (EnemyBase.FireBullet).
        internal static GameObject Bullet(string name, Vector3 pos)
        {
            GameObject obj = (Resources.Load("Prefabs/Bullets/" + name) as GameObject).Spawn(pos, Quaternion.identity);
            obj.GetComponent<EnemyBulletBase>().SetParentEnemy(Enemies()[0]);
            StageManager.Instance.bulletList.Add(obj);
            return obj;
        }

        // The ball flies at an enemy (kept alive) from 8 units in front of it.
        internal static EnemyBase Strike()
        {
            EnemyBase enemy = Enemies()[0];
            enemy.HP = 10000;
            Ball().tr.position = enemy.transform.position + new Vector3(0f, 0f, -8f);
            Ball().ballVelocity = Vector3.forward * 100f;
            return enemy;
        }

        // The first action each enemy takes from now on (within 5 s).
        internal static Dictionary<EnemyBase, string> NextActions()
        {
            Dictionary<EnemyBase, string> seen = new Dictionary<EnemyBase, string>();
            string[] actions = { "Taunt", "Move", "Attack", "SkillPrepare", "Skill" };
            for (int f = 0; f < 300; f++)
            {
                foreach (EnemyBase e in Enemies().Where(e => !seen.ContainsKey(e)))
                {
                    AnimatorStateInfo state = e.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0);
                    string action = actions.FirstOrDefault(a => state.IsName(a));
                    if (action != null)
                    {
                        seen[e] = action;
                    }
                }
                TestGame.Run("step 1");
            }
            return seen;
        }

        [Fact]
        public void ABallFliesAtItsConfigSpeedWithItsConfigAttackAndCriticalByLevel()
        {
            Battle(1, exp: 2);
            BallCtrl ball = Ball();
            Config.CatballProperties p = Config.Instance._catballProperties["bomb_cat"][2];
            Assert.Equal(2, ball.level);
            Assert.Equal(p.attackDown, ball.atkTableMin[2]);
            Assert.Equal(p.attackUp, ball.atkTableMax[2]);
            Assert.Equal(p.critical, ball.criticalRat[2]);
            TestGame.Run("swipe 540 560 540 1200");
            for (int i = 0; i < 10; i++)
            {
                TestGame.Run("step 1");
                Assert.Equal(p.speed, ball.ballVelocity.magnitude, 2);
            }
        }

        // Below one SP band the tap does nothing; each band filled raises the skill level (the drill's
        // time 100/200/300 s) and readies the skill (balloon and charge effect); the skill spends all SP.
        [Theory]
        [InlineData(40f, 0, 0f)]
        [InlineData(150f, 3, 300f)]
        public void TheSkillNeedsAnSpBandAndItsLevelIsTheBandsFilled(float sp, int level, float time)
        {
            Battle(3);
            PlayerCtrl.Instance.AddSp(sp);
            TestGame.Run("step 10");
            Assert.Equal(level > 0, FieldUIManager.Instance.PlayerIndicator.dialog.gameObject.activeSelf);
            Assert.Equal(level > 0, Ball().tr.Find("VFX_SkillCharge").gameObject.activeSelf);
            TestGame.Run("tap 540 437");
            Assert.Equal(time, Ball().skillTimeLeft, 0);
            Assert.Equal(level > 0 ? 0f : sp, PlayerCtrl.Instance.sp);
            if (level > 0)
            {
                Assert.Equal(level, Ball().skillLevel);
                TestGame.Run("step 10");
                Assert.False(FieldUIManager.Instance.PlayerIndicator.dialog.gameObject.activeSelf);
            }
        }

        // Time stops 0.4 s; then every enemy in the radius is hurt, less with distance, and bullets in
        // the radius go as under a bomb: the punch at once, the smoke without weakening the ball.
        [Fact]
        public void TheBombHurtsEnemiesByDistanceAndClearsBulletsInItsRadius()
        {
            Battle(1);
            Vector3 at = Ball().tr.position;
            GameObject punch = Bullet("EnemyBulletPunch", at + new Vector3(5f, 0f, 20f));
            GameObject smoke = Bullet("EnemyBulletSmoke", at + new Vector3(-5f, 0f, 20f));
            GameObject far = Bullet("EnemyBullet01", at + new Vector3(0f, 0f, 150f));
            List<EnemyBase> enemies = Enemies();
            enemies.ForEach(e => e.HP = 10000);
            Launch(50f);
            Assert.Equal(0f, Time.timeScale);
            Dictionary<EnemyBase, float> distance = enemies.ToDictionary(e => e, e => Vector3.Distance(e.transform.position, Ball().tr.position));
            TestGame.Run("step 40");

            Assert.Equal(1f, Time.timeScale);
            Assert.All(enemies, e => Assert.True(e.HP < 10000));
            EnemyBase near = enemies.OrderBy(e => distance[e]).First();
            EnemyBase away = enemies.OrderBy(e => distance[e]).Last();
            BombBallCtrl bomb = (BombBallCtrl)Ball();
            System.Func<EnemyBase, float> power = e => bomb.SP_SKILL_LEVEL_POWER_MAX[0] - (bomb.SP_SKILL_LEVEL_POWER_MAX[0] - bomb.SP_SKILL_LEVEL_POWER_MIN[0]) * distance[e] / bomb.SP_SKILL_LEVEL_RADIUS[0];
            Assert.InRange((10000f - near.HP) / (10000f - away.HP) / (power(near) / power(away)), 0.88f, 1.12f);
            Assert.False(punch.activeSelf);
            Assert.DoesNotContain(punch, StageManager.Instance.bulletList.Cast<GameObject>());
            Assert.False(smoke.GetComponent<Collider>().enabled);
            Assert.True(Ball().GetBaseAtk() > 1);
            Assert.True(far.activeSelf);
            Assert.Contains(far, StageManager.Instance.bulletList.Cast<GameObject>());
        }

        // A new stage counts its skills from none.
        [Fact]
        public void ANewStageCountsItsSkillsFromNone()
        {
            Battle(1);
            Launch(50f);
            TestGame.Run("step 40");
            Assert.Equal(1, Game.instance.stagePlayData.StageSkillCount);
            TestGame.Goto("GameScene");
            Assert.Equal("GameScene", Application.loadedLevelName);
            Assert.Equal(0, Game.instance.stagePlayData.StageSkillCount);
        }

        // In its skill the drill passes through an enemy, hurting it frame after frame; else it bounces.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheDrillPassesThroughEnemiesOnlyInItsSkill(bool skill)
        {
            Battle(3);
            if (skill)
            {
                Launch(50f);
            }
            EnemyBase enemy = Strike();
            int hits = 0;
            int hp = enemy.HP;
            for (int i = 0; i < 40; i++)
            {
                TestGame.Run("step 1");
                hits += enemy.HP < hp ? 1 : 0;
                hp = enemy.HP;
            }
            Assert.Equal(skill, Ball().ballVelocity.z > 0f);
            Assert.Equal(skill, Ball().tr.position.z > enemy.transform.position.z);
            Assert.True(skill ? hits > 1 : hits == 1);
        }

        // A drill whose skill runs out inside an enemy hurts it no more on its way out.
        [Fact]
        public void TheDrillHurtsNoMoreOnceItsSkillEndsInsideAnEnemy()
        {
            Battle(3);
            Launch(50f);
            EnemyBase enemy = Strike();
            TestGame.Run("step 10");
            Ball().skillTimeLeft = 0.01f;
            TestGame.Run("step 2");
            int hp = enemy.HP;
            TestGame.Run("step 20");
            Assert.Equal(hp, enemy.HP);
            Assert.True(Ball().tr.position.z > enemy.transform.position.z);
        }

        // The fairy stops time for a moment, clears the bullets and the poison, and makes every enemy
        // taunt next.
        [Fact]
        public void TheFairyClearsBulletsAndPoisonAndEveryEnemyTaunts()
        {
            Battle(5);
            Bullet("EnemyBullet01", Ball().tr.position + new Vector3(0f, 0f, 40f));
            PlayerCtrl.Instance.ApplyPoisonBuff(5f, 0.5f);
            Launch(50f);
            Assert.Equal(0f, Time.timeScale);
            Assert.Empty(StageManager.Instance.bulletList);
            Assert.Equal(0f, PlayerCtrl.Instance.poisonSlowTime);
            TestGame.Run("step 40");
            Assert.Equal(1f, Time.timeScale);
            Dictionary<EnemyBase, string> next = NextActions();
            Assert.NotEmpty(next);
            Assert.All(next.Values, a => Assert.Equal("Taunt", a));
            TestGame.Run("swipe 540 560 540 1200");
            Assert.Equal(1f, Ball().poisonSlowDown);
        }

        // In its skill the fighter is twice the size and a weakening smoke does not weaken it.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheFighterIgnoresWeaknessOnlyInItsSkill(bool skill)
        {
            Battle(7);
            if (skill)
            {
                Launch(50f);
            }
            Ball().ApplyWeakBuff(0.5f, 5f);
            Assert.Equal(skill ? 6f : 3f, Ball().GetComponent<SphereCollider>().radius);
            Assert.Equal(skill, Ball().GetBaseAtk() > 1);
        }

        // In its skill a chaos ball's hit confuses the enemy for the skill's time less its resistance.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheChaosBallConfusesEnemiesByResistanceOnlyInItsSkill(bool skill)
        {
            Battle(2);
            if (skill)
            {
                Launch(50f);
            }
            EnemyBase enemy = Strike();
            enemy.debuffResistance[2] = 500f;
            TestGame.Run("step 5");
            Assert.True(enemy.HP < 10000);
            Assert.Equal(skill, enemy.debuffType == EnemyBase.Debuff.CHAOS);
            Assert.InRange(enemy.debuffTimeLeft, skill ? 49.5f : 0f, skill ? 50f : 0f);
        }

        // The clone skill splits the ball (one clone at skill level 1) for its time, then they go.
        [Fact]
        public void TheCloneSkillSplitsTheBallForItsTime()
        {
            Battle(0);
            TestGame.Run("swipe 540 560 540 1200", "step 20");
            Launch(50f);
            Assert.Equal(2, PlayerCtrl.Instance.balls.Count);
            BallCtrl clone = PlayerCtrl.Instance.balls.First(b => b != Ball());
            TestGame.Run("step 60");
            Assert.True(clone.ballVelocity.magnitude > 0f);
            TestGame.Run("step 300");
            Assert.Single(PlayerCtrl.Instance.balls);
            Assert.True(clone == null);
        }

        // The switch button comes when the run's cool-down is full and swaps to the second ball; the
        // next cool-down is the ball's by level (exp 4: level 5, 8 s).
        [Fact]
        public void TheSwitchButtonSwapsToTheSecondBallWhenItsCoolDownIsFull()
        {
            Battle(1, 3, exp: 4);
            Button button = GameObject.Find(SwitchButton).GetComponent<Button>();
            for (int i = 0; i < 60 && !button.interactable; i++)
            {
                TestGame.Run("step 10");
            }
            TestGame.Run("press " + SwitchButton, "step 60");
            Assert.IsType<DrillBallCtrl>(Ball());
            Assert.Equal(3, PlayerCtrl.Instance.mainBallId);
            Assert.Equal(1, StageManager.Instance.waveLogData.switchCnt);
            int frames = 60;
            for (; frames < 900 && !button.interactable; frames++)
            {
                TestGame.Run("step 1");
            }
            Assert.InRange(frames, 470, 490);
        }

        // A switch while paused, dead or with no ball does nothing.
        [Theory]
        [InlineData("paused")]
        [InlineData("dead")]
        [InlineData("no ball")]
        public void ASwitchWhilePausedDeadOrWithoutABallDoesNothing(string when)
        {
            Battle(1, 3);
            TestGame.Run("step 360");
            Assert.True(GameObject.Find(SwitchButton).GetComponent<Button>().interactable);
            if (when == "paused")
            {
                TestGame.Run("press UI/ScreenUI_Canvas/Pause/Pause");
            }
            else if (when == "dead")
            {
                PlayerCtrl.Instance.TakeDamage(1000f);
            }
            else
            {
                Object.DestroyImmediate(Ball().gameObject);
            }
            TestGame.Run("press " + SwitchButton);
            Assert.Null(EngineHost.LastException);
            Assert.Equal(1, PlayerCtrl.Instance.mainBallId);
            Assert.Equal(0, StageManager.Instance.waveLogData.switchCnt);
        }

        // Recall (a checkpoint's ResetBall) brings the flying ball back to the cat, ready to bat, and
        // restarts the switch cool-down.
        [Fact]
        public void RecallBringsTheBallBackToTheCat()
        {
            Battle(1, 3);
            TestGame.Run("step 360", "swipe 540 560 540 1200", "step 20");
            Assert.True(Ball().tr.position.z > 0f);
            StageManager.Instance.ResetBall();
            Assert.False(MainGameCtrl.instance.canSwipe);
            Assert.False(GameObject.Find(SwitchButton).GetComponent<Button>().interactable);
            TestGame.Run("step 60");
            Assert.True(Vector3.Distance(new Vector3(0f, 6f, -30f), Ball().tr.position) < 0.01f);
            Assert.Equal(Vector3.zero, Ball().ballVelocity);
            Assert.True(MainGameCtrl.instance.canSwipe);
        }
    }
}
