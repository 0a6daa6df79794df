using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    // The run's HUD: HP/SP bar, fever gauge, timer and its warning, counters, labels, banners, boss marker.
    public class HudTests
    {
        private static float Fill(string path)
        {
            return GameObject.Find("UI/" + path).GetComponent<Image>().fillAmount;
        }

        [Fact]
        public void TheHudFollowsTheRun()
        {
            Field.FirstGame();
            Assert.Equal("1", Field.Text("EndlessWaveIndicator/Wave"));
            Assert.Equal("6/6", Field.Text("EndlessWaveIndicator/Enemy"));
            int shown = int.Parse(Field.Text("TimeIndicator/CountDown"));
            Assert.Equal(Mathf.CeilToInt(TimeIndicator.Instance.GetCurrentTime()), shown);
            Assert.InRange(shown, 50, 59);

            PlayerCtrl.Instance.TakeDamage(10);
            Assert.Equal(0.8f, Fill("InFieldUI_Canvas/PlayerIndicator/HP_Quantity"), 3);
            Field.Kill(Field.Enemies()[0]);
            Assert.Equal("1", Field.Text("ComboIndicator/Text"));
            Assert.Contains(Field.Labels(), t => t.text == "9999");
            TestGame.Run("step 70");
            Assert.True(Fill("InFieldUI_Canvas/PlayerIndicator/SP_Quantity") > 0f);
            Assert.True(Fill("ScreenUI_Canvas/FeverIndicator/Gauge") > 0f);
            Assert.Equal("1", Field.Text("CoinIndicator"));
            Assert.Equal("5/6", Field.Text("EndlessWaveIndicator/Enemy"));
            PlayerCtrl.Instance.AddSp(150f);
            TestGame.Run("step 40");
            Assert.Equal(0.5f, Fill("InFieldUI_Canvas/PlayerIndicator/SP_Quantity"), 3);

            TimeIndicator.Instance.SetCountDown(12f);
            TestGame.Run("step 60");
            Assert.Null(GameObject.Find("UI/ScreenUI_Canvas/WaveIndicator/RedWarning"));
            TestGame.Run("step 70");
            Assert.NotNull(GameObject.Find("UI/ScreenUI_Canvas/WaveIndicator/RedWarning"));
            Assert.Equal("10", Field.Text("TimeIndicator/CountDown"));
        }

        // The ladder shows the score: a kill's points wait as "+n" and are added on the next kill; a reset
        // drops the waiting points with the score.
        [Fact]
        public void TheLaddersScoreAddsEachKillOnTheNextAndAResetDropsTheWaiting()
        {
            ModeSteps.Home(p => p.stageCleared[0] = 12);
            TestGame.Run("press Panel_home/Tianti", "step 120", "tap 540 960", "press PanelTianti/Panel/Base/OK", "step 360");
            EnemyBase[] e = Field.Enemies().ToArray();
            Field.Kill(e[0], e[1]);
            Assert.Equal(e[0].maxHP, ScoreIndicator.Instance.getScore());
            ScoreIndicator.Instance.ResetScore();
            Field.Kill(e[2], e[3]);
            Assert.Equal(e[2].maxHP, ScoreIndicator.Instance.getScore());
        }

        // A run started at the boss wave: its banner and 90 s, then one marker over the boss's bar, also when
        // the marker is asked for before the bar. The souls counted start at 0, whatever coins the player holds.
        [Fact]
        public void ABossWaveShowsItsBannerAndOneBossMarker()
        {
            TestGame.Start();
            TestGame.Run("tap 540 960", "step 200", "tap 540 960");
            Game.instance.jumpLevel[0] = 10;
            StoreInventory.GiveItem("currency_coin", 300);
            TestGame.Run("press Comic/SkipButton", "step 200");
            Assert.Equal("0", Field.Text("SoulIndicator"));
            Assert.Equal("10", Field.Text("WaveIndicator/BossWave/Text"));
            Assert.Equal("90", Field.Text("TimeIndicator/CountDown"));
            TestGame.Run("step 150");
            Assert.Null(GameObject.Find("UI/ScreenUI_Canvas/WaveIndicator/BossWave"));
            BossIndicator marker = Object.FindObjectsOfType<BossIndicator>().Single(b => b.gameObject.activeInHierarchy);
            EnemyBase boss = Field.Enemies().Single(e => e.id == 999);
            Assert.Equal(marker.follow.position, boss.transform.position + new Vector3(0f, 0f, 6f));

            FieldUIManager.Instance.RemoveRelativeBar(boss);
            TestGame.Run("step 1");
            FieldUIManager.Instance.AddBossIndicator(boss);
            TestGame.Run("step 1");
            Assert.Single(Object.FindObjectsOfType<BossIndicator>(), b => b.gameObject.activeInHierarchy);
        }
    }
}
