using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    // Enemies on the field of a run: their AI, bullets, debuffs and drops.
    public class EnemyTests
    {
        private static readonly string[] Actions = { "Move", "Attack", "Taunt", "SkillPrepare", "Skill" };

        // The first game's field emptied and held on wave 5 (no wave tutorial), its clock stopped and
        // the cat hardy, for enemies brought in one by one.
        private static void QuietField()
        {
            Field.FirstGame();
            StageManager.Instance.testMode = true;
            StageManager.Instance.waveCnt = 5;
            TimeIndicator.Instance.PauseCountDown();
            Field.Kill(Field.Enemies().ToArray());
            StageManager.Instance.ClearAllBullets();
            TestGame.Run("step 70");
        }

        private static string State(EnemyBase e)
        {
            AnimatorStateInfo state = e.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0);
            return Actions.FirstOrDefault(a => state.IsName(a)) ?? "Idle";
        }

        private static BallCtrl Ball()
        {
            return PlayerCtrl.Instance.getCurrentBall();
        }

        // An enemy whose AI gives no commands of its own.
        private static EnemyBase Still(string name, Vector3 pos)
        {
            EnemyBase e = Field.Spawn(name, pos);
            e.GetComponent<EnemyAIBase>().enabled = false;
            return e;
        }

        // An attack as the AI commands it, until its clip has fired the shot.
        private static void Attack(EnemyBase e)
        {
            e.LaunchAttack(0);
            TestGame.Run("step 40");
        }

        [Fact]
        public void EveryEnemyKindActsThroughItsAiAndTheStillOneOnlyIdles()
        {
            QuietField();
            PlayerCtrl.Instance.hp = 100000;
            string[] kinds = { "enemyLittleUFO", "enemyRecoverLittleUFO", "enemyBeamLittleUFO", "enemyRobot", "enemyPoisonRobot",
                "enemySteelRobot", "enemyPunchRobot", "enemyBattleArmor", "enemyChemicalBattleArmor", "enemyCommanderBattleArmor",
                "enemySteelBattleArmor", "enemyBlackCat", "enemyBlackCatClone", "enemyBlackCatDummy", "enemyBlackCatDummyBlock",
                "enemyChicken", "enemyBossFunnel", "enemyBossUFO", "enemyStaffLP" };
            Dictionary<EnemyBase, HashSet<string>> seen = kinds.Select((k, i) => Field.Spawn(k, new Vector3(i % 5 * 12f - 24f, 6f, i / 5 * 15f + 5f)))
                .ToDictionary(e => e, e => new HashSet<string>());
            for (int f = 0; f < 1200; f++)
            {
                foreach (KeyValuePair<EnemyBase, HashSet<string>> kv in seen.Where(kv => kv.Key))
                {
                    kv.Value.Add(State(kv.Key));
                }
                TestGame.Run("step 1");
            }
            Assert.All(seen.Where(kv => kv.Key.enemyName != "enemyStaffLP"), kv => Assert.True(kv.Value.Any(a => a != "Idle"), kv.Key.enemyName));
            Assert.Equal(new[] { "Idle" }, seen.First(kv => kv.Key.enemyName == "enemyStaffLP").Value);
            Assert.Subset(new HashSet<string>(seen.Values.SelectMany(v => v)), new HashSet<string> { "Move", "Attack", "Taunt", "Skill" });
            Assert.NotEmpty(StageManager.Instance.bulletList);
            Assert.True(PlayerCtrl.Instance.hp < 100000);
        }

        // An attack's bullet flies at the cat: the ball waiting in front of the cat strikes it away,
        // else it hurts the cat by the enemy's attack.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ABulletHurtsTheCatUnlessTheBallStrikesIt(bool ballInTheWay)
        {
            QuietField();
            EnemyBase robot = Still("enemyRobot", new Vector3(0f, 6f, 10f));
            if (!ballInTheWay)
            {
                Ball().tr.position = new Vector3(25f, 6f, -30f);
            }
            Attack(robot);
            Assert.Single(StageManager.Instance.bulletList);
            EnemyBulletBase bullet = ((GameObject)StageManager.Instance.bulletList[0]).GetComponent<EnemyBulletBase>();
            float attack = bullet.attack;
            TestGame.Run("step 180");
            Assert.Empty(StageManager.Instance.bulletList);
            Assert.False(bullet.gameObject.activeSelf);
            Assert.Equal(ballInTheWay ? 50 : 50 - (int)attack, PlayerCtrl.Instance.hp);
            Assert.Equal(ballInTheWay ? 1 : 0, StageManager.Instance.waveLogData.bulletCntBatting);
            Image bar = GameObject.Find("UI/InFieldUI_Canvas/PlayerIndicator/HP_Quantity").GetComponent<Image>();
            Assert.Equal(PlayerCtrl.Instance.hp / 50f, bar.fillAmount, 3);
        }

        // A bullet fast enough to jump past the cat in one frame flies out of the field and leaves the
        // stage's bullet list.
        [Theory]
        [InlineData("enemyLittleUFO")]
        [InlineData("enemyRobot")]
        public void ABulletOutOfTheFieldLeavesTheBulletList(string name)
        {
            QuietField();
            EnemyBase e = StageManager.Instance.CreateEnemy(1, name, new Vector3(0f, 6f, 10f), Quaternion.LookRotation(Vector3.back),
                1, 3, 1, 2400, "", 0).GetComponent<EnemyBase>();
            TestGame.Run("step 1");
            e.GetComponent<EnemyAIBase>().enabled = false;
            Ball().tr.position = new Vector3(25f, 6f, -30f);
            e.LaunchAttack(0);
            Assert.True(TestGame.StepUntil(() => StageManager.Instance.bulletList.Count > 0, 5));
            TestGame.Run("step 5");
            Assert.Empty(StageManager.Instance.bulletList);
            Assert.Equal(50, PlayerCtrl.Instance.hp);
        }

        // The poison robot's bullet poisons the cat: the next batted ball flies at the poison's scale
        // until the poison wears off.
        [Fact]
        public void PoisonSlowsTheBattedBallForItsTime()
        {
            QuietField();
            GameObject o = StageManager.Instance.CreateEnemy(1, "enemyPoisonRobot", new Vector3(20f, 6f, 10f), Quaternion.LookRotation(Vector3.back),
                1, 3, 1, 0, "", 0, skillPara: "3,0.6");
            TestGame.Run("step 1");
            o.GetComponent<EnemyAIBase>().enabled = false;
            Ball().tr.position = new Vector3(-25f, 6f, -30f);
            Attack(o.GetComponent<EnemyBase>());
            TestGame.Run("step 330");
            Assert.True(PlayerCtrl.Instance.poisonSlowTime > 0f);
            TestGame.Run("swipe 540 560 540 1200");
            Vector3 from = Ball().tr.position;
            TestGame.Run("step 1");
            Assert.Equal(0.6f, Ball().poisonSlowDown);
            Assert.Equal(Ball().ballVelocity.magnitude * 0.6f / 60f, (Ball().tr.position - from).magnitude, 2);
            TestGame.Run("step 120");
            Assert.Equal(1f, Ball().poisonSlowDown);
        }

        // The ball striking the chemical armour's smoke is weakened: its hits do 1 for the smoke's time.
        [Fact]
        public void TheSmokeWeakensTheBallThatStrikesItForItsTime()
        {
            QuietField();
            EnemyBase armour = Still("enemyChemicalBattleArmor", new Vector3(0f, 6f, 20f));
            armour.Skill();
            TestGame.Run("step 240");
            GameObject smoke = StageManager.Instance.bulletList.Cast<GameObject>().Single();
            Ball().tr.position = smoke.transform.position + new Vector3(0f, 0f, -8f);
            Ball().ballVelocity = Vector3.forward * 100f;
            TestGame.Run("step 10");
            Assert.Equal(1, Ball().GetBaseAtk());
            TestGame.Run("step 300");
            Assert.True(Ball().GetBaseAtk() > 1);
        }

        // An enemy of the tables' last level takes their last entries.
        [Fact]
        public void AnEnemyOfTheLastLevelTakesTheLastEntries()
        {
            QuietField();
            EnemyBase robot = StageManager.Instance.CreateEnemy(1, "enemyRobot", new Vector3(0f, 6f, 10f), Quaternion.LookRotation(Vector3.back),
                1, 3, 6, 0, "", 0).GetComponent<EnemyBase>();
            Assert.Equal(robot.HPMaxTable[5], robot.HP);
            Assert.Equal(robot.maxAttackTable[5], robot.maxAttack);
        }

        // A confused enemy's attack hurts itself instead of firing.
        [Fact]
        public void AConfusedEnemysAttackHurtsItself()
        {
            QuietField();
            EnemyBase robot = Still("enemyRobot", new Vector3(0f, 6f, 10f));
            robot.minAttack = robot.maxAttack = 4;
            robot.applyDebuff(EnemyBase.Debuff.CHAOS, 5f);
            Attack(robot);
            Assert.Empty(StageManager.Instance.bulletList);
            Assert.Equal(robot.maxHP - 6, robot.HP);
        }

        // A stunned enemy holds still for its stun, then acts again.
        [Fact]
        public void AStunnedEnemyHoldsUntilTheStunEnds()
        {
            QuietField();
            EnemyBase ufo = Field.Spawn("enemyLittleUFO", new Vector3(0f, 6f, 10f));
            ufo.applyDebuff(EnemyBase.Debuff.STUN, 2f);
            HashSet<string> during = new HashSet<string>();
            for (int f = 0; f < 115; f++)
            {
                TestGame.Run("step 1");
                during.Add(State(ufo));
            }
            Assert.Equal(new[] { "Idle" }, during);
            for (int f = 0; f < 60; f++)
            {
                TestGame.Run("step 1");
                during.Add(State(ufo));
            }
            Assert.True(during.Count > 1);
        }

        // Each drop gives its item when the ball touches it, shows its label, and goes.
        [Theory]
        [InlineData("ItemRecover", "生命值+10")]
        [InlineData("ItemSp", "技能")]
        [InlineData("ItemFever", "狂热")]
        [InlineData("ItemPowerUp", "加攻击")]
        [InlineData("ItemHaste", "加速")]
        public void ADropGivesItsItemWhenTheBallTouchesIt(string item, string label)
        {
            QuietField();
            StageManager.Instance.waveCnt = 1;
            PlayerCtrl.Instance.TakeDamage(20);
            float sp = PlayerCtrl.Instance.sp;
            DropItemBase drop = DropItemManager.instance.CreateDropItemByNameAndPos(item, 1f, Ball().tr.position);
            Assert.Equal(item, drop.GetType().Name);
            TestGame.Run("step 2");
            Assert.Contains(Field.Labels(), t => t.text == label);
            PlayerCtrl p = PlayerCtrl.Instance;
            switch (item)
            {
                case "ItemRecover": Assert.Equal(40, p.hp); break;
                case "ItemSp": Assert.Equal(sp + 50f, p.sp); break;
                case "ItemFever": Assert.True(p.IsFevering()); break;
                case "ItemPowerUp": Assert.True(p.atkBuffTime > 0f && p.atkBuffScale > 0f); break;
                case "ItemHaste": Assert.True(p.spdBuffTime > 0f && p.spdBuffScale > 1f); break;
            }
            TestGame.Run("step 70", "tap 540 1500", "step 200");
            Assert.False(drop);
        }

        // Touched after the cat is down, the recover drop gives nothing, so the run still ends in the
        // continue popup.
        [Fact]
        public void ARecoverDropDoesNotBringBackTheCatOnceDown()
        {
            QuietField();
            PlayerCtrl.Instance.TakeDamage(100);
            DropItemManager.instance.CreateDropItemByNameAndPos("ItemRecover", 1f, Ball().tr.position);
            TestGame.Run("step 5");
            Assert.Equal(0, PlayerCtrl.Instance.hp);
        }
    }
}
