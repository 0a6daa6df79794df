/*
 * Exercises the popup that stops a run, whether by death or by the clock, and each way out of it:
 * reviving with an item, rubies or an ad, adding time, being sent to the shop, giving up, and
 * leaving the run to resume it later. Each test starts fresh through Play.FirstGame or
 * HomeTests.Home and then drives the game with TestGame.Run scripts of presses and frame steps.
 * Die is the shared way to reach the popup. It needs a loaded game scene, because it uses
 * PlayerCtrl.Instance, and it leaves the game frozen for the next press.
 */
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class ResumeTests
    {
        /// <summary>
        /// The death popup and the time-out popup are both this object, and their buttons are
        /// reached as Popup + "/Base/" + name.
        /// </summary>
        private const string Popup = "UI/ScreenUI_Canvas/Panel_result";

        /// <summary>
        /// Deals exactly the current HP in one hit, so any HP value is enough to kill. It then
        /// steps 150 frames so the popup can open, and asserts the popup is up and time is stopped.
        /// </summary>
        private static void Die()
        {
            PlayerCtrl.Instance.TakeDamage(PlayerCtrl.Instance.hp);
            TestGame.Run("step 150");
            Assert.NotNull(GameObject.Find(Popup));
            Assert.Equal(0f, Time.timeScale);
        }

        // The continue popup after death: a revive item, rubies or an ad restores HP and resumes.
        [Theory]
        [InlineData("good_revive", 1, "Item", 0)]
        [InlineData("currency_ruby", 25, "Item", 5)]
        [InlineData("currency_ruby", 0, "Ad", 0)]
        public void ContinueAfterDeathRestoresHpAndResumes(string good, int owned, string button, int left)
        {
            Play.FirstGame();
            // The good is given before dying. In the ruby row 25 are given and 5 must be left, so
            // a revive costs 25 - 5 = 20 rubies. In the item row the single revive is spent. In
            // the ad row the ruby balance stays at 0.
            StoreInventory.GiveItem(good, owned);
            Die();
            TestGame.Run("press " + Popup + "/Base/" + button, "step 40");

            // A time scale of 1 shows the run was unpaused, and HP is back to maxHP rather than to
            // its value before the death.
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(PlayerCtrl.Instance.maxHP, PlayerCtrl.Instance.hp);
            Assert.Equal(MainGameCtrl.GAME_STATE.PLAYING, MainGameCtrl.instance.state);
            Assert.Equal(left, StoreInventory.GetItemBalance(good));
        }

        [Fact]
        public void AfterATimeOutTheAdAddsThirtySeconds()
        {
            Play.FirstGame();
            // With no input for 3600 frames the countdown runs to zero, and the popup opens with
            // the clock at exactly 0.
            TestGame.Run("step 3600");
            Assert.NotNull(GameObject.Find(Popup));
            Assert.Equal(0f, TimeIndicator.Instance.GetCurrentTime());

            TestGame.Run("press " + Popup + "/Base/Ad", "step 5");
            Assert.Equal(1f, Time.timeScale);
            // A range rather than exactly 30 allows for the 5 frames stepped after the press,
            // which already count down.
            Assert.InRange(TimeIndicator.Instance.GetCurrentTime(), 29f, 30f);
        }

        [Fact]
        public void ShortOfRubiesTheItemButtonOffersTheShop()
        {
            Play.FirstGame();
            Die();
            // A fresh first game has no rubies, so Item cannot pay for a revive. The coin shop
            // slides in instead, and an x of 0 means it sits on screen. Nothing is bought, so HP
            // stays 0 and time stays stopped.
            TestGame.Run("press " + Popup + "/Base/Item", "step 40");

            CoinShop shop = Object.FindObjectOfType<CoinShop>();
            Assert.Equal(0f, shop.GetComponent<RectTransform>().anchoredPosition3D.x);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(0, PlayerCtrl.Instance.hp);
        }

        // In a run from home, the shop's no-ruby dialog offers the coin ad; its reward dialog opens with
        // the game paused, and its OK still comes on and closes it.
        [Fact]
        public void TheShopsCoinAdRewardClosesWhileTheRunIsPaused()
        {
            HomeTests.Home();
            TestGame.Run("press GameUI/Canvas/Footer/Stage", "step 60", "press Canvas_top/WaveMap/ButtonBase/OK", "step 300");
            Die();
            string shop = "UI/ScreenUI_Canvas/Panel_shop(Clone)/";
            // Item on the popup opens the shop. The path then goes to the Item tab and a fragment
            // good the player cannot afford, whose dialog offers the ad button.
            TestGame.Run("press " + Popup + "/Base/Item", "step 40", "press " + shop + "Base/Header/Content/Item",
                "press " + shop + "Goods/Page2/Content/ninja_fragment", "press DialogIndicator/DialogBg/ScrollPanel/DialogText4/AdBtn", "step 30");
            Assert.True(GameObject.Find("DialogIndicator/DialogBg/ScrollPanel/DialogText3"));
            TestGame.Run("step 70", "press DialogIndicator/DialogBg/ButtonOk", "step 30");
            Assert.Null(GameObject.Find("DialogIndicator"));
            Assert.Equal(0f, Time.timeScale);
        }

        // Giving up ends the run (a line a wave, the last lost; one line for the run) and drops the temp saves.
        [Fact]
        public void GiveUpEndsTheRunAndRemovesTheTempData()
        {
            Play.FirstGame();
            // Clearing to wave 2 and stepping 150 frames lets wave 2 be saved before the death.
            // TempSaved must be true first, so that the later false proves Exit removed the saves.
            Play.ClearTo(2);
            TestGame.Run("step 150");
            Die();
            Assert.True(Play.TempSaved());
            TestGame.Run("press " + Popup + "/Base/Exit", "step 300");

            Assert.Equal("ResultScene", Application.loadedLevelName);
            Assert.False(Play.TempSaved());
            // Each wave-log line is cut down to two of its fields joined by a space, and the pairs
            // are compared in wave order.
            Assert.Equal(new[] { "1 0", "2 1" }, Play.Lines("wave_log.txt").Select(l => Play.Field(l, 4) + " " + Play.Field(l, 5)));
            string[] plays = Play.Lines("play_log.txt");
            Assert.Single(plays);
            Assert.Equal(new[] { "2", "1" }, new[] { Play.Field(plays[0], 9), Play.Field(plays[0], 14) });
        }

        // Each wave saves the run, a death the player part (HP 10). Leaving by the pause panel's Home, and
        // coming back home in a later start, offers the resume menu, and Resume restores the run.
        [Fact]
        public void ALeftRunIsOfferedAtHomeAndResumesWhereItWas()
        {
            Play.FirstGame();
            // The ability level is set by hand only so that the last assert can show it survives
            // saving and resuming.
            Game.instance.endlessInGameAbilityLevel[1] = 2;
            Play.ClearTo(2);
            FeverIndicator.Instance.FeverChange(30f);
            TestGame.Run("step 150");
            // The expected values for the resumed run are taken from this save object, read after
            // wave 2 has begun.
            StageSaveData saved = Game.instance.stageSaveData;
            Assert.Equal(2, saved.waveCnt);
            Assert.True(saved.Fever > 20f && saved.coin > 0);
            Die();
            // The player revives by ad, pauses, declines the pause dialog, then leaves through the
            // pause panel's Home button to stage select.
            TestGame.Run("press " + Popup + "/Base/Ad", "step 40", "press UI/ScreenUI_Canvas/Pause/Pause", "step 5",
                "press DialogIndicator/DialogBg/ButtonNo", "step 30",
                "press UI/ScreenUI_Canvas/Panel_pause/Black/Home", "step 200");
            Assert.Equal("StageSelectScene", Application.loadedLevelName);

            TestGame.Restart();
            TestGame.Run("tap 540 960", "step 200", "press Footer/Stage", "step 30");
            Assert.NotNull(GameObject.Find("Resume"));
            Assert.Equal("2", GameObject.Find("Resume/Wave").GetComponent<UnityEngine.UI.Text>().text);
            TestGame.Run("press Resume/Resume");
            // Waits at most 60 rounds of 10 frames for GameScene, then steps once more so the
            // scene's objects are set up before they are read.
            for (int i = 0; i < 60 && Application.loadedLevelName != "GameScene"; i++)
            {
                TestGame.Run("step 10");
            }
            TestGame.Run("step 10");

            Assert.Equal("GameScene", Application.loadedLevelName);
            Assert.Equal(2, StageManager.Instance.waveCnt);
            Assert.Equal(10, PlayerCtrl.Instance.hp);
            Assert.Equal(saved.SP, PlayerCtrl.Instance.sp);
            // Fever comes back one below the saved value, within 0.01. For example, a saved 25
            // must read between 23.99 and 24.01.
            Assert.InRange(FeverIndicator.Instance.getFeverCount(), saved.Fever - 1.01f, saved.Fever - 0.99f);
            Assert.Equal(saved.coin, Game.instance.stagePlayData.StageCoin);
            Assert.Equal(saved.firstBall, Game.instance.playerData.firstBallId);
            Assert.Equal(saved.secondBall, Game.instance.playerData.secondBallId);
            Assert.Equal(2, Game.instance.endlessInGameAbilityLevel[1]);
        }
    }
}
