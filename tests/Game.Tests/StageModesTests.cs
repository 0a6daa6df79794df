using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class StageModesTests
    {
        // Past wave 30 the settings' Staff button plays the credits: five waves whose credits leave the
        // staff names from Text/Staff as they fall, then the result, which marks the credits seen.
        [Fact]
        public void TheStaffButtonPlaysTheCreditsWithTheStaffNamesThenTheResult()
        {
            ModeSteps.Home(p => p.stageUnlocked[2] = 31);
            TestGame.Run("press Header/Config", "press Panel_config/Staff", "step 300");
            Assert.Equal("StaffScene", Application.loadedLevelName);
            EnemyBase last = StageManager.Instance.CreateEnemy(1, "enemyRobot", new Vector3(0f, 6f, 10f), Quaternion.identity, 1, 3, 6, 0, "", 0).GetComponent<EnemyBase>();
            Assert.Equal(last.HPMaxTable[5], last.HP);
            ModeSteps.ClearWave();
            string[] labels = GameObject.Find("UI/ScreenUI_Canvas/Labels").GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
            Assert.Contains(LocalizationManager.staffDictionary["THOTitle"], labels);
            Assert.Contains(LocalizationManager.staffDictionary["PlannerName"], labels);

            int waves = 1;
            while (Application.loadedLevelName == "StaffScene" && waves < 10)
            {
                ModeSteps.ClearWave();
                waves++;
            }
            TestGame.Run("step 300");
            Assert.Equal(5, waves);
            Assert.Equal("ResultScene", Application.loadedLevelName);
            Assert.True(Game.instance.playerData.staffFinished);
            Assert.Equal(1, PlayerPrefs.GetInt(Commonfunction.GetPrefKey("staff_cnt")));
        }

        [Fact]
        public void UpToWave30TheStaffButtonDoesNothing()
        {
            ModeSteps.Home(p => p.stageUnlocked[2] = 30);
            TestGame.Run("press Header/Config", "press Panel_config/Staff", "step 300");
            Assert.Equal("StageSelectScene", Application.loadedLevelName);
            Assert.Equal(StageAccessor.ENDLESS_STAGE_ID, Game.instance.ActiveStageId);
        }

        // The record button starts the recorder; once it answers, the button blinks (start and recording
        // images swap every half second) until a second press, or the system, stops it.
        [Fact]
        public void TheRecordButtonRecordsAndBlinksUntilPressedAgain()
        {
            ModeSteps.FirstStart();
            TestGame.Run("tap 540 960", "step 200", "press Comic/SkipButton", "step 300");
            Transform record = GameObject.Find("UI/ScreenUI_Canvas/Record").transform;
            GameObject start = record.Find("StartImage").gameObject;
            GameObject recording = record.Find("RecordingImage").gameObject;

            TestGame.Run("press UI/ScreenUI_Canvas/Record", "step 1");
            Assert.True(Replayer.IsRecording());
            bool[] shown = new bool[4];
            for (int i = 0; i < shown.Length; i++)
            {
                TestGame.Run("step 30");
                shown[i] = recording.activeSelf;
                Assert.NotEqual(start.activeSelf, recording.activeSelf);
            }
            Assert.Contains(true, shown);
            Assert.Contains(false, shown);

            TestGame.Run("press UI/ScreenUI_Canvas/Record", "step 30");
            Assert.False(Replayer.IsRecording());
            TestGame.Run("step 30");
            Assert.True(start.activeSelf);
            Assert.False(recording.activeSelf);

            // Stopped by the system, it stops blinking and the next press records again.
            TestGame.Run("press UI/ScreenUI_Canvas/Record", "step 1");
            Replayer.TestInterrupts();
            TestGame.Run("step 30", "press UI/ScreenUI_Canvas/Record", "step 1");
            Assert.True(Replayer.IsRecording());
        }
    }
}
