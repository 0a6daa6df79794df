using System;
using System.Net.Http;
using System.Threading;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    // The online services: the leaderboard on the game server stand-in, ads for rewards, share, rate.
    public class OnlineTests
    {
        private const string Board = "GameUI/Canvas/PanelLeaderboard/ScrollRect/Content/Page1/";
        private const string Rate = "GameUI/Canvas/Panel_rate";
        private static readonly HttpClient http = new HttpClient();

        internal static string Post(string method, string form)
        {
            StringContent body = new StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
            return http.PostAsync(TestGame.Server() + method, body).Result.Content.ReadAsStringAsync().Result;
        }

        private static void HomeWithServer(string url)
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
            try
            {
                AchievementTests.Home();
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            }
        }

        // A run given up at wave 1 posts its score (a score sent with icons keeps them); the ranking opened
        // at home lists the posted scores in order and no rows past them, with the player's own rank, and
        // later the new ones.
        [Fact]
        public void ARunsScoreReachesTheServerAndTheRankingShowsIt()
        {
            HomeWithServer(TestGame.Server());
            string me = PeldaraSDKHelper.UserInfo.gameRoleID;
            Post("cubecatsubmitscore", "openId=rival-" + me + "&name=Rival&gender=man&maxScore=99999");
            TestGame.Run("press GameUI/Canvas/Footer/Stage", "step 60", "press Canvas_top/WaveMap/ButtonBase/OK", "step 300",
                "press UI/ScreenUI_Canvas/Pause/Pause", "step 5", "press UI/ScreenUI_Canvas/Panel_pause/Black/Exit", "step 5",
                "press UI/ScreenUI_Canvas/Panel_exit_confirm/Ok");
            Assert.True(TestGame.StepUntil(() => PlayerPrefs.GetInt("SubmittedScore_normal_" + me, 0) == 1));
            TestGame.Run("step 300");
            Assert.Equal("ResultScene", Application.loadedLevelName);
            RemoteRequestCubecat.SubmitScoreResponse sent = null;
            RemoteRequestCubecat.Instance.SubmitScore(me, 0, "Guest", "man", 1, "a40.png", "a100.png", "normal", (result, response) => sent = response);
            Assert.True(TestGame.StepUntil(() => sent != null));
            Assert.Equal("a100.png", sent.userRank.icon100);

            TestGame.Goto("StageSelectScene");
            TestGame.Run("press GameUI/Canvas/Panel_home/Menu", "step 30", "press GameUI/Canvas/Panel_home/Menu/Ranking");
            Assert.True(TestGame.StepUntil(() => TestGame.Text(Board + "SelfObject/SelfRank") != "-"));
            EngineHost.Step(10);
            Assert.Equal("Rival", TestGame.Text(Board + "Grid/Rank1/Name"));
            Assert.Equal("99999", TestGame.Text(Board + "Grid/Rank1/Score"));
            Assert.False(PanelLeaderboard.instance.listRank1[98].gameObject.activeSelf);
            int mine = Array.FindIndex(PanelLeaderboard.instance.listRank1, r => r.Find("Name").GetComponent<Text>().text == "Guest"
                && r.Find("Score").GetComponent<Text>().text == "1");
            Assert.True(mine > 0);
            Assert.Equal((mine + 1).ToString(), TestGame.Text(Board + "SelfObject/SelfRank"));
            Assert.Equal("1", TestGame.Text(Board + "SelfObject/SelfScore"));
            Assert.Equal("Guest", TestGame.Text("GameUI/Canvas/PanelLeaderboard/ScrollRect/Content/Tabs/Name"));
            Assert.Null(EngineHost.LastException);

            // Opened again once the kept ranking is out of date (300 s, passed at 100 times speed), it shows
            // the new one.
            Post("cubecatsubmitscore", "openId=top-" + me + "&name=Top&gender=man&maxScore=999999");
            TestGame.Run("press GameUI/Canvas/PanelLeaderboard/Close", "step 60");
            Time.timeScale = 100;
            TestGame.Run("step 200");
            Time.timeScale = 1;
            TestGame.Run("press GameUI/Canvas/Panel_home/Menu/Ranking");
            Assert.True(TestGame.StepUntil(() => TestGame.Text(Board + "Grid/Rank1/Name") == "Top"));
        }

        // Nothing listens: the score is not marked as sent (it goes again next time), the ranking keeps
        // its "-" placeholders, and nothing throws; once the server answers, the ranking opened again loads.
        [Fact]
        public void WithTheServerDownTheRankingShowsItsPlaceholders()
        {
            HomeWithServer("http://127.0.0.1:" + TestGame.FreePort() + "/");
            string me = PeldaraSDKHelper.UserInfo.gameRoleID;
            bool answered = false;
            RemoteRequestCubecat.Instance.SubmitScore(me, 0, "Guest", "man", 5, "", "", "normal",
                (result, response) => answered = result == RemoteRequest.ResultCode.Fail && response == null);
            Assert.True(TestGame.StepUntil(() => answered));

            TestGame.Run("press GameUI/Canvas/Panel_home/Menu", "step 30", "press GameUI/Canvas/Panel_home/Menu/Ranking", "step 120");
            Assert.Equal("-", TestGame.Text(Board + "SelfObject/SelfRank"));
            Assert.Equal("-", TestGame.Text(Board + "SelfObject/SelfScore"));
            Assert.Equal("", TestGame.Text(Board + "Grid/Rank1/Name"));
            Assert.Null(EngineHost.LastException);

            Thread.Sleep(500);
            RemoteRequest.Instance.SetServerRoot(TestGame.Server());
            Post("cubecatsubmitscore", "openId=" + me + "&name=Guest&gender=man&maxScore=5");
            TestGame.Run("press GameUI/Canvas/PanelLeaderboard/Close", "step 60", "press GameUI/Canvas/Panel_home/Menu/Ranking");
            Assert.True(TestGame.StepUntil(() => TestGame.Text(Board + "SelfObject/SelfScore") == "5"));
        }

        // Signed out (the SDK has no user), the ranking opens with no name and no own rank.
        [Fact]
        public void SignedOutTheRankingOpensWithoutANameOrOwnRank()
        {
            HomeWithServer(TestGame.Server());
            Post("cubecatsubmitscore", "openId=rival-" + PeldaraSDKHelper.UserInfo.gameRoleID + "&name=Rival&gender=man&maxScore=9");
            PeldaraSDKHelper.OnLoginout();
            TestGame.Run("press GameUI/Canvas/Panel_home/Menu", "step 30", "press GameUI/Canvas/Panel_home/Menu/Ranking");
            Assert.True(TestGame.StepUntil(() => TestGame.Text(Board + "Grid/Rank1/Name") != ""));
            Assert.Equal("-", TestGame.Text(Board + "SelfObject/SelfRank"));
            Assert.Equal("", TestGame.Text("GameUI/Canvas/PanelLeaderboard/ScrollRect/Content/Tabs/Name"));
            Assert.Null(EngineHost.LastException);
        }

        // The free-coin ad plays to its end: the coins the config names are given and the time is stamped;
        // a second one inside the interval gives nothing. With no stamina, the stamina ad gives one.
        [Fact]
        public void RewardedAdsGiveTheirRewardAndStampTheTime()
        {
            AchievementTests.Home();
            int coins = StoreInventory.GetItemBalance("currency_coin");
            int amount = Config.Instance.GetAdFreeCoinAmount(Game.instance.GetHighestRecord());
            TestGame.Run("press GameUI/Canvas/Panel_home/FreeCoin", "step 5");
            Assert.Equal("+" + amount + "金币", TestGame.Text("Canvas_top/Panel_ToWatchAd/CoinText"));
            TestGame.Run("press Canvas_top/Panel_ToWatchAd/OK", "step 5");
            Assert.True(amount > 0);
            Assert.Equal(coins + amount, StoreInventory.GetItemBalance("currency_coin"));
            Assert.InRange(Common.GetCurrentTime() - Game.instance.playerData.freeCoinAdsGotTimestamp, 0, 5);
            HomeAdScript.instance.GetFreeCoinAds();
            EngineHost.Step(5);
            Assert.Equal(coins + amount, StoreInventory.GetItemBalance("currency_coin"));

            StoreInventory.TakeItem("good_stamina", StoreInventory.GetItemBalance("good_stamina"));
            TestGame.Run("press GameUI/Canvas/Footer/Stage", "step 5",
                "press Persistence/Canvas/DialogIndicator/DialogBg/ScrollPanel/DialogText4/AdBtn", "step 5",
                "step 35");
            Assert.Equal(1, StoreInventory.GetItemBalance("good_stamina"));
            Assert.InRange(Common.GetCurrentTime() - Game.instance.playerData.freeStaminaAdsGotTimestamp, 0, 5);
        }

        // A share goes to the stand-in, which answers success: the panel's callback shows the success
        // dialog; the Tencent share's processing cover is taken down by it.
        [Fact]
        public void AShareSucceedsAndItsCallbackRuns()
        {
            AchievementTests.Home();
            TestGame.Run("press GameUI/Canvas/Panel_home/Menu", "step 30", "press GameUI/Canvas/Panel_home/Menu/Share", "step 5",
                "press GameUI/Canvas/PanelShare/QQ", "step 5");
            Assert.Equal(LocalizationManager.dictionary["share_success"], TestGame.Text("Persistence/Canvas/DialogIndicator/DialogBg/ScrollPanel/DialogText"));
            GameObject.Find("GameUI/Canvas/PanelShare/TencentT").GetComponent<Button>().onClick.Invoke();
            Assert.NotNull(GameObject.Find("Canvas_top/Panel_process"));
            EngineHost.Step(5);
            Assert.Null(GameObject.Find("Canvas_top/Panel_process"));
        }

        // The prompt shows at home only when every condition holds; its answer is kept in rateFlag, after
        // which it is never due again.
        [Fact]
        public void TheRatePromptShowsWhenItsConditionsHoldAndKeepsTheAnswer()
        {
            AchievementTests.Home();
            PlayerData data = Game.instance.playerData;
            Assert.False(RateScript.instance.CanShowRatePanel());
            data.freeCoinCount = 2;
            data.playCount = 3;
            data.stageUnlocked[data.catId] = 11;
            data.tutorialDone[(int)Common.Tutorial.UnlockFirstCat] = true;
            data.tutorialDone[(int)Common.Tutorial.UnlockSecondCat] = true;
            TestGame.Run("press GameUI/Canvas/Footer/Powerup", "press GameUI/Canvas/Footer/Home", "step 30");
            Assert.False(HomeTests.Shown(Rate));
            data.playCount = 4;
            TestGame.Run("press GameUI/Canvas/Footer/Powerup", "press GameUI/Canvas/Footer/Home", "step 30");
            Assert.True(HomeTests.Shown(Rate));

            TestGame.Run("press " + Rate + "/Yes", "step 40");
            Assert.False(HomeTests.Shown(Rate));
            Assert.Equal(1, data.rateFlag);
            Assert.False(RateScript.instance.CanShowRatePanel());
            TestGame.Restart();
            Assert.Equal(1, Game.instance.playerData.rateFlag);
        }

        // The share picture: each comic panel is read from its camera's render texture, and the final
        // image from the share camera's own one is written to share.png and shown.
        [Fact]
        public void TheSharePictureIsMadeFromTheRenderTextures()
        {
            Play.FirstGame();
            TestGame.Run("press UI/ScreenUI_Canvas/Pause/Pause", "press DialogIndicator/DialogBg/ButtonNo", "step 30");
            Play.Retire();
            TestGame.Run("step 300");
            ShareSceneController share = GameObject.Find("ShareScene").GetComponent<ShareSceneController>();
            foreach (RawImage comic in new[] { share.comic1, share.comic2, share.comic3, share.comic4 })
            {
                Assert.NotNull(comic.texture);
            }
            Assert.NotNull(share.shareCamera.targetTexture);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "share.png")));
            Assert.NotNull(share.shareImg.sprite);
            Assert.Null(EngineHost.LastException);
        }
    }
}
