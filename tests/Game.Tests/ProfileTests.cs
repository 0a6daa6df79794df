/*
 * Checks that player progress and settings outlive a restart or a save and load, that logging out
 * leads back to a fresh sign-in, and that each user id keeps its own profile and wallet. Each test
 * first calls TestGame.Start, then drives the game through Game.instance, StoreInventory and
 * scripted presses, taps and steps. Those objects hold state that is shared between the steps of a
 * test. Every assertion that follows a restart, a load or a switch can only pass from data written
 * before it.
 */
using System.IO;
using Soomla.Store;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class ProfileTests
    {
        // Coins spent on a ball, the ball, a tutorial done and the mute bits are all back after a restart.
        [Fact]
        public void ProgressAndSettingsAreKeptAcrossARestart()
        {
            TestGame.Start();
            StoreInventory.GiveItem("currency_coin", 2500);
            TestGame.Goto("StageSelectScene");
            // If Start leaves no coins, the 500 expected after the restart means this Ball7
            // upgrade cost 2000 of the 2500 given.
            TestGame.Run("press Footer/Powerup", "press Panel_ball/Balls/Ball7", "press PanelUpgradeConfirm/Ok", "step 200");
            TutorialManager.Instance.ShowTutorialWithoutTarget((int)TutorialID.GetCatBall, false);
            // The tap closes the tutorial; the assertion on GetCatBall after the restart shows
            // that closing it marked it done.
            TestGame.Run("tap 540 960");
            SquaishPersistence.Instance.MuteSFX(true);

            TestGame.Restart();
            Assert.Equal(500, Game.instance.getUserCoin());
            Assert.True(Game.instance.playerData.ball.ContainsKey(7));
            Assert.True(Game.instance.playerData.tutorialDone[(int)TutorialID.GetCatBall]);
            Assert.True(AudioManager.Instance.sfxMuted);
        }

        // Every part of PlayerData goes through Game's own BinaryFormatter save and load.
        [Fact]
        public void EveryPartOfTheProfileSurvivesSaveAndLoad()
        {
            TestGame.Start();
            PlayerData p = Game.instance.playerData;
            p.name = "cat";
            p.settingTutorialOn = true;
            // Each value set here differs from a fresh profile, so a field that the save drops
            // fails its assertion below.
            p.stageCleared[2] = 9;
            p.item[3] = 4;
            p.ball[4].exp = 2;
            p.presentBox[1].amount = 7;
            p.mission[5] = new MissionData { count = 3, isDone = true };
            p.stage[1] = new StageData(100, 3, "t");
            p.endlessData.bestWave = 12;
            p.endlessData.shopItem[1] = 2;
            p.avatarUnlocked[5] = true;
            Game.instance.saveLocalUserData();
            // Clearing the profile in memory makes the assertions below pass only from what
            // LoadLocalUserData reads back.
            Game.instance.playerData = null;

            Game.instance.LoadLocalUserData();

            p = Game.instance.playerData;
            Assert.Equal("cat", p.name);
            Assert.True(p.settingTutorialOn);
            Assert.Equal(9, p.stageCleared[2]);
            Assert.Equal(4, p.item[3]);
            Assert.Equal(2, p.ball[4].exp);
            Assert.Equal(7, p.presentBox[1].amount);
            Assert.True(p.mission[5].isDone && p.mission[5].count == 3);
            Assert.Equal("t", p.stage[1].updateTime);
            Assert.Equal(12, p.endlessData.bestWave);
            Assert.Equal(2, p.endlessData.shopItem[1]);
            Assert.True(p.avatarUnlocked[5]);
        }

        // The config panel's Logout and the SDK's logout callback both go back to the title, which signs
        // in again; the wallet log then still has one line per change.
        [Fact]
        public void LogoutReturnsToTheTitleAndSignsInAgain()
        {
            string dir = TestGame.Start();
            TestGame.Goto("StageSelectScene");
            TestGame.Run("press Header/Config", "press Panel_config/Logout", "step 300");
            Assert.Equal("TitleScene", Application.loadedLevelName);
            // After the logout, the title scene signs in again on its own, so hasLogined is
            // already true.
            Assert.True(PeldaraSDKHelper.hasLogined);

            TestGame.Goto("StageSelectScene");
            TestGame.Run("call SDKCallback OnLogout", "step 300");
            Assert.Equal("TitleScene", Application.loadedLevelName);
            Assert.NotNull(Game.instance.playerData);

            // The event log sits in a folder named after the signed-in user, under the data folder
            // that Start returned.
            string log = Path.Combine(dir, PeldaraSDKHelper.UserName, "event_log.txt");
            int before = File.ReadAllLines(log).Length;
            StoreInventory.GiveItem("currency_coin", 10);
            // A gift of 10 coins adds exactly one line, so a second sign-in does not add a second
            // logger.
            Assert.Equal(before + 1, File.ReadAllLines(log).Length);
        }

        // Each user id has its own profile file and wallet: one's progress never shows in the other's.
        [Fact]
        public void SwitchDataKeepsEachUsersProgressApart()
        {
            string dir = TestGame.Start();
            Game.instance.SwitchData("alice");
            Assert.True(Game.instance.isFirstTime);
            Game.instance.playerData.exp = 50;
            Game.instance.saveLocalUserData();
            // Coins are given after the save, so alice keeping 300 shows that the wallet is stored
            // apart from the profile file.
            Game.instance.GiveFreeCoin(300);

            Game.instance.SwitchData("bob");
            Assert.True(Game.instance.isFirstTime);
            Assert.Equal(0, Game.instance.playerData.exp);
            Assert.Equal(0, Game.instance.getUserCoin());

            Game.instance.SwitchData("alice");
            Assert.False(Game.instance.isFirstTime);
            Assert.Equal(50, Game.instance.playerData.exp);
            Assert.Equal(300, Game.instance.getUserCoin());
            // Each profile file is named with the user id added after its base name.
            Assert.True(File.Exists(Path.Combine(dir, "user_data.gd.bob")));
        }
    }
}
