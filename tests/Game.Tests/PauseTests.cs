using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class PauseTests
    {
        private const string PauseButton = "press UI/ScreenUI_Canvas/Pause/Pause";
        private const string PausePanel = "UI/ScreenUI_Canvas/Panel_pause";

        // Pause freezes the run under the pause panel; the remove-ads offer after the pause ad keeps it
        // frozen; the panel's clip events resume it; a second pause within the ad interval shows no ad.
        [Fact]
        public void PauseFreezesTheRunAndItsUnpauseEventResumesIt()
        {
            Play.FirstGame();
            TestGame.Run(PauseButton, "step 5");
            Assert.Equal(0f, Time.timeScale);
            Assert.NotNull(GameObject.Find(PausePanel));
            Assert.True(FieldUIManager.Instance.IsPositivePause);
            Assert.NotNull(GameObject.Find("DialogIndicator"));
            TestGame.Run("press DialogIndicator/DialogBg/ButtonNo", "step 60");
            Assert.Equal(0f, Time.timeScale);

            TestGame.Run("press UI/ScreenUI_Canvas/Pause/Restart/button", "step 90");
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("2", TestGame.Text(PausePanel + "/Black/CountDown"));
            TestGame.Run("step 100");
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(GameObject.Find(PausePanel));
            Assert.NotNull(GameObject.Find("UI/ScreenUI_Canvas/Pause/Pause"));
            Assert.False(FieldUIManager.Instance.IsPositivePause);

            TestGame.Run("step 30", PauseButton, "step 5");
            Assert.Equal(0f, Time.timeScale);
            Assert.Null(GameObject.Find("DialogIndicator"));
        }

        [Fact]
        public void RetireLogsTheWaveAsRetiredAndEndsTheRun()
        {
            Play.FirstGame();
            TestGame.Run(PauseButton);
            Play.Retire();

            Assert.True(Game.instance.isRetired);
            Assert.False(Game.instance.isWin);
            Assert.Equal(new[] { "1 2" }, Play.Lines("wave_log.txt").Select(l => Play.Field(l, 4) + " " + Play.Field(l, 5)));
            Assert.Contains(Play.Lines("event_log.txt"), l => Play.Field(l, 1) == "13");
        }
    }

    // Steps of a run through the start, shared by the run tests.
    internal static class Play
    {
        // A first start: the title, the comic skipped, the first game (with a fixed seed, the same game).
        internal static void FirstGame()
        {
            TestGame.Start();
            UnityEngine.Random.InitState(14);
            TestGame.Run("tap 540 960", "step 200", "tap 540 960", "press Comic/SkipButton", "step 300");
            Assert.Equal("GameScene", Application.loadedLevelName);
        }

        // Taps at an enemy twice a second (the ball flies there) until done or the run ends; a death or
        // a time-out on the way is continued by the ad.
        internal static void AimUntil(Func<bool> done)
        {
            for (int i = 0; i < 600 && Application.loadedLevelName == "GameScene" && !done(); i++)
            {
                if (Time.timeScale == 0f && GameObject.Find("UI/ScreenUI_Canvas/Panel_result") != null)
                {
                    TestGame.Run("press UI/ScreenUI_Canvas/Panel_result/Base/Ad", "step 40");
                }
                foreach (object o in StageManager.Instance.enemyList)
                {
                    GameObject enemy = o as GameObject;
                    if (enemy)
                    {
                        Vector3 p = Camera.main.WorldToScreenPoint(enemy.transform.position);
                        TestGame.Run("tap " + (int)p.x + " " + (int)p.y);
                        break;
                    }
                }
                TestGame.Run("step 30");
            }
        }

        internal static void ClearTo(int wave)
        {
            AimUntil(() => StageManager.Instance.waveCnt >= wave);
        }

        // On the pause panel: Exit, then Ok on the confirmation; the result scene follows.
        internal static void Retire()
        {
            TestGame.Run("press UI/ScreenUI_Canvas/Panel_pause/Black/Exit",
                "press UI/ScreenUI_Canvas/Panel_exit_confirm/Ok", "step 300");
            Assert.Equal("ResultScene", Application.loadedLevelName);
        }

        internal static string[] Lines(string log)
        {
            string path = Path.Combine(Application.persistentDataPath, Game.instance.GenLogFileName(log));
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        internal static string Field(string line, int i)
        {
            return line.Split('\t')[i];
        }

        internal static bool TempSaved()
        {
            return File.Exists(Path.Combine(Application.persistentDataPath, Game.instance.GenFileName("stage_temp_data.gd")))
                || File.Exists(Path.Combine(Application.persistentDataPath, Game.instance.GenFileName("player_temp_data.gd")));
        }
    }
}
