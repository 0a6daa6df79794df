using System;
using System.Threading;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class LadderTests
    {
        // The ladder from home: its panel, the tutorial's tap, OK.
        private static void Enter()
        {
            TestGame.Run("press Panel_home/Tianti", "step 120", "tap 540 960", "press PanelTianti/Panel/Base/OK", "step 300");
        }

        private static int SubmittedScore(string cat)
        {
            return PlayerPrefs.GetInt(Config.Instance.GetTiantiBoxVersion(false) + "Tianti_SubmittedScore_" + cat + "_" + PeldaraSDKHelper.UserInfo.gameRoleID, 0);
        }

        // OK, even tapped twice, costs 2 stamina and plays 30 generated waves; each wave cleared raises the
        // kept best and sends it to the server, whose ranking the panel then shows.
        [Fact]
        public void OkCostsTwoStaminaAndTheBestWaveIsKeptSubmittedAndRanked()
        {
            ModeSteps.Home(p => p.stageCleared[0] = 12, true);
            int stamina = Game.instance.getRealStamina();
            TestGame.Run("press Panel_home/Tianti", "step 120", "tap 540 960", "press PanelTianti/Panel/Base/OK", "step 10",
                "press PanelTianti/Panel/Base/OK", "step 300");
            Assert.Equal("TianTiChallenge", Application.loadedLevelName);
            Assert.Equal(stamina - 2, Game.instance.getRealStamina());
            Assert.Equal(29, StageManager.Instance.waveWaitingQueue.Count);

            ModeSteps.ClearWave();
            ModeSteps.ClearWave();
            Assert.Equal(3, TianTiManager.TianTiWaveCnt);
            TestGame.StepUntil(() => SubmittedScore("normal") == 3);
            Assert.Equal(3, SubmittedScore("normal"));

            TestGame.Goto("StageSelectScene");
            TestGame.Run("press Panel_home/Tianti");
            TestGame.StepUntil(() => TestGame.Text("PanelTianti/Panel/Base/SelfObject/SelfScore") == "3");
            Assert.Equal("3", TestGame.Text("PanelTianti/Panel/Base/SelfObject/SelfScore"));
            int rank = int.Parse(TestGame.Text("PanelTianti/Panel/Base/SelfObject/SelfRank"));
            Assert.Equal("3", TestGame.Text("PanelTianti/Panel/ScrollRect/Content/Page1/Grid/Rank" + rank + "/Score"));
        }

        // A best of 10 or less ends the ladder once that wave is cleared; above it, all 30 waves are played.
        [Theory]
        [InlineData(3, 3)]
        [InlineData(12, 30)]
        public void TheLadderEndsAtTheEndlessBestUpToTenElseAfterThirtyWaves(int best, int waves)
        {
            ModeSteps.Home(p => p.stageCleared[0] = best);
            Enter();
            int cleared = 0;
            while (Application.loadedLevelName == "TianTiChallenge" && cleared < 40)
            {
                ModeSteps.ClearWave();
                cleared++;
            }
            TestGame.Run("step 300");
            Assert.Equal(waves, cleared);
            Assert.Equal(waves, TianTiManager.TianTiWaveCnt);
            Assert.Equal("ResultScene", Application.loadedLevelName);
            Assert.True(Game.instance.isWin);
        }

        // Back from a ladder result, home opens on the ladder panel, once.
        [Fact]
        public void AfterALadderResultHomeOpensOnTheLadderPanel()
        {
            ModeSteps.Home(p => p.stageCleared[0] = 1);
            Enter();
            ModeSteps.ClearWave();
            TestGame.Run("step 300", "press DialogIndicator/DialogBg/ButtonNo", "step 300", "press PanelResult/OKButton", "step 200");
            Assert.Equal("StageSelectScene", Application.loadedLevelName);
            Assert.NotNull(GameObject.Find("PanelTianti/Panel"));
            Assert.False(SceneManager.Instance.TiantibackToHomeScene);
        }

        // A score goes to the server only when it beats the best submitted for any cat of this player.
        [Fact]
        public void AScoreIsSubmittedOnlyAboveTheBestSubmittedForAnyCat()
        {
            ModeSteps.Home(p => p.stageCleared[0] = 12, true);
            PlayerPrefs.SetInt(Config.Instance.GetTiantiBoxVersion(false) + "Tianti_SubmittedScore_punk_" + PeldaraSDKHelper.UserInfo.gameRoleID, 3);
            Enter();
            ModeSteps.ClearWave();
            ModeSteps.ClearWave();
            Assert.Equal(3, TianTiManager.TianTiWaveCnt);
            TestGame.StepUntil(() => SubmittedScore("normal") != 0, 2);
            Assert.Equal(0, SubmittedScore("normal"));
            ModeSteps.ClearWave();
            TestGame.StepUntil(() => SubmittedScore("normal") != 0);
            Assert.Equal(4, SubmittedScore("normal"));
        }

        // A ranking request that fails (nothing listens) does not hold back the next: the panel opened
        // again once the server answers shows the player's ladder score.
        [Fact]
        public void AfterAFailedRankingRequestTheNextOneLoads()
        {
            ModeSteps.Home(null);
            RemoteRequest.Instance.SetServerRoot("http://127.0.0.1:" + TestGame.FreePort() + "/");
            TestGame.Run("press Panel_home/Tianti");
            Thread.Sleep(500);
            TestGame.Run("step 120");
            Assert.Equal("-", TestGame.Text("PanelTianti/Panel/Base/SelfObject/SelfScore"));

            RemoteRequest.Instance.SetServerRoot(TestGame.Server());
            OnlineTests.Post("cubecattiantisubmitscore", "openId=" + PeldaraSDKHelper.UserInfo.gameRoleID + "&name=Guest&gender=man&maxScore=7");
            TestGame.Run("press PanelTianti/Panel/Base/Close", "press Panel_home/Tianti");
            Assert.True(TestGame.StepUntil(() => TestGame.Text("PanelTianti/Panel/Base/SelfObject/SelfScore") == "7"));
        }

        [Fact]
        public void WithoutTwoStaminaOkOnlyShowsTheDialog()
        {
            ModeSteps.Home(null);
            StoreInventory.TakeItem("good_stamina", Game.instance.getRealStamina() - 1);
            Enter();
            Assert.Equal("StageSelectScene", Application.loadedLevelName);
            Assert.Equal(1, Game.instance.getRealStamina());
            Assert.Equal(LocalizationManager.dictionary["error_8"], TestGame.Text("DialogIndicator/DialogBg/ScrollPanel/DialogText4/Line1"));
        }

        // Box 1 (wave 5) opens at a best of 10 and grants its coins and revive once, and stays open after a
        // restart; box 3 (wave 15) only shows what it holds.
        [Fact]
        public void ABoxOpensOnceItsWaveIsReachedGrantsOnceAndStaysOpen()
        {
            ModeSteps.Home(null);
            TianTiManager.TianTiWaveCnt = 10;
            TestGame.Run("press Panel_home/Tianti", "step 120", "tap 540 960");
            int coins = Game.instance.getUserCoin();
            int revives = Game.instance.getUserRevive();
            Press(2);
            Assert.Equal(coins, Game.instance.getUserCoin());
            Assert.False(PanelTianti.instance.boxList[2].Got);

            Press(0);
            Press(0);
            Assert.Equal(coins + 500, Game.instance.getUserCoin());
            Assert.Equal(revives + 1, Game.instance.getUserRevive());

            TestGame.Restart();
            TestGame.Run("tap 540 960", "step 200", "press Panel_home/Tianti", "step 120");
            BoxController box = PanelTianti.instance.boxList[0];
            Assert.True(box.Got);
            Assert.True(box.transform.Find("Opened").gameObject.activeSelf);
            Assert.False(box.transform.Find("Box/Button").GetComponent<Button>().enabled);
        }

        // "press" on one of the boxes, which all share their names.
        private static void Press(int box)
        {
            Button button = PanelTianti.instance.boxList[box].transform.Find("Box/Button").GetComponent<Button>();
            if (button.enabled)
            {
                button.onClick.Invoke();
            }
            TestGame.Run("step 200");
        }
    }

    // Steps shared by the ladder, staff, map and comic tests.
    internal static class ModeSteps
    {
        // A first start (the comic skipped, the first game), the profile's progress, then a second start
        // home; both starts call the game server when asked.
        internal static void Home(Action<PlayerData> progress, bool withServer = false)
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", withServer ? TestGame.Server() : null);
            try
            {
                FirstStart();
                TestGame.Run("tap 540 960", "step 200", "press Comic/SkipButton", "step 300");
                if (progress != null)
                {
                    progress(Game.instance.playerData);
                    Game.instance.saveLocalUserData();
                }
                TestGame.Restart();
                TestGame.Run("tap 540 960", "step 200");
                Assert.Equal("StageSelectScene", Application.loadedLevelName);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            }
        }

        internal static void FirstStart()
        {
            TestGame.Start();
        }

        // Each enemy on the field takes a ball's killing hit, until the next wave is taken or the stage ends.
        internal static void ClearWave()
        {
            string stage = Application.loadedLevelName;
            WaveDTO wave = StageManager.Instance.currentWave;
            for (int i = 0; i < 100 && Application.loadedLevelName == stage && StageManager.Instance.currentWave == wave; i++)
            {
                foreach (object o in StageManager.Instance.enemyList.ToArray())
                {
                    GameObject enemy = o as GameObject;
                    if (enemy)
                    {
                        Vector3 at = enemy.transform.position;
                        enemy.GetComponent<EnemyBase>().TakeDamage(1e7f, false, at, at);
                    }
                }
                EngineHost.Step(10);
            }
        }
    }
}
