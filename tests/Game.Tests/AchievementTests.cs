/*
 * These tests drive the game from its stage-select home screen into the achievements panel by
 * pressing UI paths and stepping frames through TestGame, then check row texts, tab badges, store
 * balances and PlayerPrefs counters. Home starts each test; OpenTab must run before any row under
 * Panel is looked up, because rows are only found after the panel and tab are shown. Progress and
 * claim state are read through Commonfunction.GetPrefKey keys, StoreInventory balances and
 * GameCenterManager progress, so a test can set a counter directly and then watch the panel react.
 * Rewards are checked as differences from a balance read just before the claim.
 */
using System;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    // Achievements, daily missions and the 7-day login rewards, in the home screen's achievements panel.
    public class AchievementTests
    {
        /// <summary>
        /// Ends in a slash so that tab and row paths can be appended directly.
        /// </summary>
        private const string Panel = "GameUI/Canvas/PanelAchievements/";

        /// <summary>
        /// Every test begins here, because the achievement button sits in the StageSelectScene
        /// header.
        /// </summary>
        internal static void Home()
        {
            TestGame.Start();
            TestGame.Goto("StageSelectScene");
        }

        private static void OpenTab(int tab)
        {
            // Five frames let the panel open before the tab is pressed, and 60 frames let its rows
            // be built; for example, tab 3 presses GameUI/Canvas/PanelAchievements/Tabs/Tab3.
            TestGame.Run("press GameUI/Canvas/Header/Achievement", "step 5", "press " + Panel + "Tabs/Tab" + tab, "step 60");
        }

        private static bool Notify(int tab)
        {
            // The tab's badge is its Notify child; a missing tab or child throws instead of
            // returning false.
            return GameObject.Find(Panel + "Tabs/Tab" + tab).transform.Find("Notify").gameObject.activeSelf;
        }

        private static string Loc(string key)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown key.
            return LocalizationManager.dictionary[key];
        }

        // Nine teleports on the profile; starting a run is the tenth, which finishes cubecat_teleport_1
        // (3 stamina). The panel lists it first; the first press pays, the second does nothing.
        [Fact]
        public void AnAchievementFinishedByPlayIsClaimedOnceFromThePanel()
        {
            Home();
            // Nine teleports are stored before the run, so that starting one run brings the count
            // to 10.
            PlayerPrefs.SetInt(Commonfunction.GetPrefKey("teleport_cnt"), 9);
            // The footer Stage button opens the wave map, its OK starts the run, and 300 frames
            // let GameScene load.
            TestGame.Run("press GameUI/Canvas/Footer/Stage", "step 60", "press Canvas_top/WaveMap/ButtonBase/OK", "step 300");
            Assert.Equal("GameScene", Application.loadedLevelName);
            TestGame.Goto("StageSelectScene");

            OpenTab(3);
            string row = Panel + "ScrollRect3/Content/AchievementItem0";
            Assert.Equal("cubecat_teleport_1", GameObject.Find(row).GetComponent<AchievementItem>().AchievementId);
            Assert.Equal(Loc("achievement_get"), TestGame.Text(row + "/GetText"));
            Assert.Equal("10/10", TestGame.Text(row + "/progressText"));
            Assert.True(Notify(3));

            // Read first, so the check holds whatever stamina the profile starts with.
            int stamina = StoreInventory.GetItemBalance("good_stamina");
            TestGame.Run("press " + row, "step 5");
            Assert.Equal(stamina + 3, StoreInventory.GetItemBalance("good_stamina"));
            Assert.Equal(Loc("achievement_got"), TestGame.Text(row + "/GetText"));
            // The second press comes 30 frames later; the unchanged balance shows that a claimed
            // row pays nothing more.
            TestGame.Run("step 30", "press " + row, "step 5");
            Assert.Equal(stamina + 3, StoreInventory.GetItemBalance("good_stamina"));
            // Null means nothing threw during any of the frames stepped above.
            Assert.Null(EngineHost.LastException);
        }

        // Counters: sums add up, a best value only rises, progress is a percent of each tier's goal and
        // never falls; Finished comes at 100 and Rewarded stays. A time reward (type 3) gives the time item.
        [Fact]
        public void CountersMoveAchievementsTowardTheirGoals()
        {
            Home();
            AchievementManager am = AchievementManager.Instance;
            // A best value keeps the larger of the two: 12, then 5, leaves 12; tier 1's goal of 10
            // gives 100, and tier 2's goal of 20 gives 12/20 = 60.
            am.SetAchiveMaxCnt("wave_cnt", 12);
            am.SetAchiveMaxCnt("wave_cnt", 5);
            Assert.Equal(12, PlayerPrefs.GetInt(Commonfunction.GetPrefKey("wave_cnt")));
            Assert.Equal(100, GameCenterManager.GetRemoteAchievementProgress("cubecat_wave_clear_1"));
            Assert.Equal(60, GameCenterManager.GetRemoteAchievementProgress("cubecat_wave_clear_2"));
            Assert.Equal(AchievementManager.AchieveStatus.Finished, am.GetAchievementStatus("cubecat_wave_clear_1", 10));
            Assert.Equal(AchievementManager.AchieveStatus.Unfinished, am.GetAchievementStatus("cubecat_wave_clear_2", 20));

            // A sum adds up: 30000 + 20000 = 50000, which meets tier 3 and is 50 percent of tier
            // 4.
            Game.instance.GiveFreeCoin(30000);
            Game.instance.GiveFreeCoin(20000);
            Assert.Equal(50000, PlayerPrefs.GetInt(Commonfunction.GetPrefKey("coin_all")));
            Assert.Equal(AchievementManager.AchieveStatus.Finished, am.GetAchievementStatus("cubecat_coin_get_3", 50000));
            Assert.Equal(50, GameCenterManager.GetRemoteAchievementProgress("cubecat_coin_get_4"));
            // The 62.6 that is reported reads back as 63, so progress is kept as a rounded integer
            // percent.
            GameCenterManager.ReportAchievement("cubecat_coin_get_4", 62.6f, 0);
            Assert.Equal(63, GameCenterManager.GetRemoteAchievementProgress("cubecat_coin_get_4"));

            OpenTab(3);
            // Rows are matched by id rather than by position; Array.Find gives null when no row
            // has that id.
            AchievementItem[] rows = GameObject.Find(Panel + "ScrollRect3/Content").GetComponentsInChildren<AchievementItem>();
            AchievementItem coin3 = Array.Find(rows, r => r.AchievementId == "cubecat_coin_get_3");
            AchievementItem wave2 = Array.Find(rows, r => r.AchievementId == "cubecat_wave_clear_2");
            Assert.Equal("12/20", wave2.transform.Find("progressText").GetComponent<Text>().text);
            int time = StoreInventory.GetItemBalance("good_time_revive");
            int revive = StoreInventory.GetItemBalance("good_revive");
            // Invoking onClick claims the row without a simulated press; the time item rises by 2
            // and revives stay put.
            coin3.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(time + 2, StoreInventory.GetItemBalance("good_time_revive"));
            Assert.Equal(revive, StoreInventory.GetItemBalance("good_revive"));

            // Reported again below its best, the progress stays; a rewarded one is never finished again.
            GameCenterManager.ReportAchievement("cubecat_coin_get_3", 10, 0);
            Assert.Equal(100, GameCenterManager.GetRemoteAchievementProgress("cubecat_coin_get_3"));
            Assert.Equal(AchievementManager.AchieveStatus.Rewarded, am.GetAchievementStatus("cubecat_coin_get_3", 50000));
        }

        // Today's three missions are drawn once and kept; reports advance them up to their goal; a done
        // one is claimed once from its row, which puts the tab's badge out; a new day draws afresh.
        [Fact]
        public void DailyMissionsAreDrawnOnceADayAdvanceAndAreClaimedOnce()
        {
            Home();
            DailyMissionManager dm = DailyMissionManager.Instance;
            DailyMissionManager.DailyMissionInfo info = dm.GetDailyMissionInfo();
            Assert.Equal(3, info.dailyMission.Length);
            // A second call hands back the same draw.
            Assert.Equal(info.dailyMission[2].id, dm.GetDailyMissionInfo().dailyMission[2].id);

            DailyMission first = info.dailyMission[0];
            // Two more reports than the goal show the count stops at it: with a condition of 5,
            // seven reports leave the count at 5. Any type other than FINISH_WAVES is reported as
            // EXCUTE_SKILL with an amount of 1.
            for (int i = 0; i < first.condition + 2; i++)
            {
                if (first.type == DailyMission.TYPE.FINISH_WAVES)
                {
                    dm.TryToReportMission(MissionCategory.FINISH_WAVES);
                }
                else
                {
                    dm.TryToReportMission(DailyMission.TYPE.EXCUTE_SKILL, 1);
                }
            }
            Assert.Equal(first.condition, dm.GetDailyMissionInfo().count[0]);

            OpenTab(2);
            string row = Panel + "ScrollRect2/Content/DailyMission";
            Assert.Equal(first.condition + "/" + first.condition, TestGame.Text(row + "0/progressText"));
            Assert.Equal(Loc("achievement_get"), TestGame.Text(row + "0/GetText"));
            Assert.Equal(first.GetDescription(), TestGame.Text(row + "0/Desc"));
            Assert.True(Notify(2));

            int items = Balance(first);
            TestGame.Run("press " + row + "0", "step 5");
            Assert.Equal(items + first.rewardNum, Balance(first));
            Assert.Equal(Loc("achievement_got"), TestGame.Text(row + "0/GetText"));
            Assert.Equal(first.condition + "/" + first.condition, TestGame.Text(row + "0/progressText"));
            Assert.False(Notify(2));
            // Pressing the claimed row again, and a second row, in the same batch changes no
            // balance.
            TestGame.Run("press " + row + "0", "press " + row + "1", "step 5");
            Assert.Equal(items + first.rewardNum, Balance(first));

            // The stored mission string holds today's date as yyyyMMdd; replacing it with 20000101
            // makes the next read see a past day and draw three new missions with zero counts.
            PlayerPrefs.SetString(Commonfunction.GetPrefKey("daily_mission"),
                PlayerPrefs.GetString(Commonfunction.GetPrefKey("daily_mission")).Replace(DateTime.Now.ToString("yyyyMMdd"), "20000101"));
            info = dm.GetDailyMissionInfo();
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), info.date);
            Assert.Equal(new[] { 0, 0, 0 }, info.count);
        }

        /// <summary>
        /// Maps a mission's reward type to its balance: 0 coin, 1 stamina, 2 revive, 3 time item;
        /// 1000 and above index ballFragmentIds, so 1002 reads ballFragmentIds[2].
        /// </summary>
        private static int Balance(DailyMission m)
        {
            string[] ids = { "currency_coin", "good_stamina", "good_revive", "good_time_revive" };
            return StoreInventory.GetItemBalance(m.rewardType >= 1000 ? ShopScript.ballFragmentIds[m.rewardType - 1000] : ids[m.rewardType]);
        }

        // Day 1 pays 2000 coins once; another row or a second press the same day does nothing. Four days
        // later (day 5) pays 3 of the time item.
        [Fact]
        public void LoginRewardIsClaimedOncePerDayInOrder()
        {
            Home();
            OpenTab(1);
            string row = Panel + "ScrollRect1/Content/LoginItem";
            // On a fresh profile only day 1 (row 0) is claimable; day 2 (row 1) shows as
            // unfinished.
            Assert.Equal(Loc("achievement_get"), TestGame.Text(row + "0/GetText"));
            Assert.Equal(Loc("achievement_unfinished"), TestGame.Text(row + "1/GetText"));
            int coins = StoreInventory.GetItemBalance("currency_coin");
            TestGame.Run("press " + row + "0", "step 5");
            Assert.Equal(coins + 2000, StoreInventory.GetItemBalance("currency_coin"));
            Assert.Equal(Loc("achievement_got"), TestGame.Text(row + "0/GetText"));
            Assert.False(Notify(1));
            TestGame.Run("press " + row + "0", "press " + row + "1", "step 5");
            Assert.Equal(coins + 2000, StoreInventory.GetItemBalance("currency_coin"));
            // LoginRewardTime counts the days claimed so far.
            Assert.Equal(1, PlayerPrefs.GetInt(Commonfunction.GetPrefKey("LoginRewardTime")));

            // Four days claimed, with the last claim yesterday, make today day 5, which is row 4;
            // row 3 is already claimed.
            PlayerPrefs.SetInt(Commonfunction.GetPrefKey("LoginRewardTime"), 4);
            PlayerPrefs.SetString(Commonfunction.GetPrefKey("LastLoginReward"), DateTime.Now.AddDays(-1).ToString("yyyyMMdd"));
            // Reloading the scene rebuilds the panel from the edited prefs.
            TestGame.Goto("StageSelectScene");
            OpenTab(1);
            int time = StoreInventory.GetItemBalance("good_time_revive");
            int revive = StoreInventory.GetItemBalance("good_revive");
            TestGame.Run("press " + row + "3", "press " + row + "4", "step 5");
            Assert.Equal(time + 3, StoreInventory.GetItemBalance("good_time_revive"));
            Assert.Equal(revive, StoreInventory.GetItemBalance("good_revive"));
            Assert.Equal(5, PlayerPrefs.GetInt(Commonfunction.GetPrefKey("LoginRewardTime")));
        }
    }
}
