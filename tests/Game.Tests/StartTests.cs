/*
 * Checks start-up across two runs on one data folder: the first makes and saves a profile and
 * leads through the comic into a game, and the second loads that profile and goes home.
 */
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class StartTests
    {
        // First start: title, sign-in, a new profile, tap, the comic, its skip, the first game.
        // Second start on the same folder: the profile is loaded and a tap goes home.
        [Fact]
        public void FirstStartMakesAProfileAndShowsTheComicTheNextGoesHome()
        {
            string dir = TestGame.Start();
            Assert.Null(EngineHost.LastException);
            Assert.Equal("TitleScene", Application.loadedLevelName);
            Assert.NotEmpty(GameObject.Find("TouchToStart/Tips").GetComponent<Text>().text);
            Assert.True(PeldaraSDKHelper.hasLogined);
            // The profile file sits in the fresh data folder and is named after the signed-in
            // user.
            Assert.True(File.Exists(Path.Combine(dir, "user_data.gd." + PeldaraSDKHelper.UserName)));
            PlayerData made = Game.instance.playerData;
            Assert.True(Game.instance.isFirstTime);
            Assert.Equal(new[] { 4 }, made.ball.Keys);
            Assert.Equal(4, made.firstBallId);
            Assert.Equal("ZH", made.settingLanguage);
            Assert.Equal(2, made.presentBox.Count);

            // Program.Run takes a single command per call, as TestGame.Run does for each of its
            // arguments.
            Program.Run("tap 540 960");
            Program.Run("step 200");
            Assert.Equal("ComicScene", Application.loadedLevelName);
            Program.Run("tap 540 960");
            Program.Run("press Comic/SkipButton");
            Program.Run("step 200");
            Assert.Equal("GameScene", Application.loadedLevelName);

            // The data folder stays set, so this boot reads the profile saved above instead of
            // making one.
            TestGame.Restart();
            Assert.Null(EngineHost.LastException);
            Assert.False(Game.instance.isFirstTime);
            Assert.Equal(made.guid, Game.instance.playerData.guid);
            // The one game started on the first run is counted and kept across the restart.
            Assert.Equal(1, Game.instance.playerData.playCount);
            Program.Run("tap 540 960");
            Program.Run("step 200");
            Assert.Equal("StageSelectScene", Application.loadedLevelName);
        }
    }
}
