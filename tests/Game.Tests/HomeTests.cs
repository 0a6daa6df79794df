/*
 * Home-screen tests that drive StageSelectScene through TestGame.Run command strings ("press
 * path", "tap x y", "step n") and check the scene graph afterwards. Home starts the game and moves
 * to StageSelectScene, and every test begins from there. Shown reports whether a path finds an
 * object, which is how the tests check that tabs, panels and dialogs appear and disappear. The
 * stamina tests use StoreInventory to set the "good_stamina" count first. The notice tests queue
 * missions or unlocks and then switch footer tabs so that home displays them.
 */
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class HomeTests
    {
        /// <summary>
        /// Footer already holds the "press " command, so appending a tab name gives a full command;
        /// Dialog is only a path prefix, used after "press " or in TestGame.Text.
        /// </summary>
        private const string Footer = "press GameUI/Canvas/Footer/";
        private const string Dialog = "DialogIndicator/DialogBg/";

        // A fresh profile, signed in, on the home screen.
        internal static void Home()
        {
            TestGame.Start();
            TestGame.Goto("StageSelectScene");
            // The scene check catches a Goto that never reached home, so later failures cannot be
            // blamed on the wrong screen.
            Assert.Equal("StageSelectScene", Application.loadedLevelName);
        }

        internal static bool Shown(string path)
        {
            // Unity's GameObject.Find returns only active objects, so an object that exists but is
            // hidden also counts as not shown.
            return GameObject.Find(path) != null;
        }

        // Power-up hides the home cat and shows the ball models; Home brings the cat back.
        [Fact]
        public void FooterTabsShowTheirPanels()
        {
            Home();
            Assert.True(Shown("WhiteCatSpace/Cat"));
            TestGame.Run(Footer + "Powerup");
            Assert.False(Shown("GameUI/Canvas/Panel_home"));
            Assert.False(Shown("WhiteCatSpace/Cat"));
            Assert.True(Shown("PowerupSpace/Root3d"));

            TestGame.Run(Footer + "Home");
            Assert.True(Shown("GameUI/Canvas/Panel_home"));
            Assert.True(Shown("WhiteCatSpace/Cat"));
            Assert.False(Shown("PowerupSpace/Root3d"));

            TestGame.Run(Footer + "Shop", "step 5");
            Assert.True(Shown("GameUI/Canvas/Panel_shop/Goods/Page1"));
        }

        /// <summary>
        /// With stamina, Stage opens the wave map and makes the endless stage the active one.
        /// </summary>
        [Fact]
        public void StageWithStaminaOpensTheWaveMap()
        {
            Home();
            Assert.False(Shown("WaveMap/ButtonBase/OK"));
            TestGame.Run(Footer + "Stage", "step 30");
            Assert.True(Shown("WaveMap/ButtonBase/OK"));
            Assert.Equal(StageAccessor.ENDLESS_STAGE_ID, Game.instance.ActiveStageId);
        }

        // No stamina: the dialog's ad gives one (its button then waits), its shop opens the item page.
        [Fact]
        public void StageWithoutStaminaOffersAnAdAndTheShop()
        {
            Home();
            // Taking 5 leaves 0 here, which rests on the same starting count of 5 that
            // FreeStaminaIsCappedAtFive uses.
            StoreInventory.TakeItem("good_stamina", 5);
            TestGame.Run(Footer + "Stage", "step 5", "press " + Dialog + "ScrollPanel/DialogText4/AdBtn");
            Assert.Equal(0, Game.instance.getRealStamina());
            // The ad's stamina is credited only after these 90 steps, not when the button is
            // pressed.
            TestGame.Run("step 90");
            Assert.Equal(1, Game.instance.getRealStamina());
            Assert.Equal("1", TestGame.Text("GameUI/Canvas/Header/StaminaText"));
            // The ad timestamp must sit within 5 of now; the later check that AdBtn is not
            // interactable depends on this recorded use.
            Assert.InRange(Common.GetCurrentTime() - Game.instance.playerData.freeStaminaAdsGotTimestamp, 0, 5);
            Assert.False(Shown("WaveMap/ButtonBase/OK"));

            // Taking back the single ad stamina returns the count to 0 after the ad is used, so
            // the dialog reopens with its ad button waiting.
            StoreInventory.TakeItem("good_stamina", 1);
            TestGame.Run(Footer + "Stage", "step 5");
            Assert.False(GameObject.Find(Dialog + "ScrollPanel/DialogText4/AdBtn").GetComponent<Button>().interactable);
            TestGame.Run("press " + Dialog + "ScrollPanel/DialogText4/ShopBtn", "step 35");
            Assert.True(Shown("GameUI/Canvas/Panel_shop/Goods/Page2"));
            // The shop's Page2 has to open scrolled to the top, with the content's y at 0.
            Assert.Equal(0f, GameObject.Find("GameUI/Canvas/Panel_shop/Goods/Page2/Content").GetComponent<RectTransform>().anchoredPosition.y);
            Assert.Equal(0, Game.instance.getRealStamina());
        }

        /// <summary>
        /// For example, holding 4 and being given 3 would make 7, which is capped to 5; holding 0
        /// and being given 1 gives 1.
        /// </summary>
        [Theory]
        [InlineData(0, 1, 1)]
        [InlineData(4, 3, 5)]
        public void FreeStaminaIsCappedAtFive(int held, int given, int after)
        {
            Home();
            // Taking 5 - held from the starting 5 leaves exactly held, for example 5 - 4 = 1 taken
            // leaves 4.
            StoreInventory.TakeItem("good_stamina", 5 - held);
            Game.instance.GiveFreeRealStamina(given);
            Assert.Equal(after, Game.instance.getRealStamina());
        }

        [Fact]
        public void StageWithASavedRunOffersToResumeIt()
        {
            TestGame.Start();
            TestGame.Run("tap 540 960", "step 200", "tap 540 960", "press Comic/SkipButton", "step 300");
            Assert.Equal("GameScene", Application.loadedLevelName);
            // What the stage saves when wave 3 starts, then when the cat dies.
            Game.instance.SaveEndlessStageData(StageManager.Instance.currentWave, 3);
            Game.instance.SaveEndlessPlayerData(10);
            TestGame.Goto("StageSelectScene");

            Assert.False(Shown("GameUI/Canvas/Resume"));
            TestGame.Run(Footer + "Stage", "step 30");
            Assert.True(Shown("GameUI/Canvas/Resume"));
            Assert.Equal("3", TestGame.Text("GameUI/Canvas/Resume/Wave"));
            // With a saved run, Stage offers Resume in place of the wave map.
            Assert.False(Shown("WaveMap/ButtonBase/OK"));
        }

        // A dialog's button only starts the hide clip; its end (the animation event) closes the
        // dialog, resumes time and runs the pressed button's callback.
        [Theory]
        [InlineData("DialogIndicator", "ButtonYes", "yes")]
        [InlineData("DialogIndicator", "ButtonNo", "no")]
        [InlineData("MDialog", "ButtonYes", "yes")]
        public void ADialogRunsThePressedButtonsCallbackWhenItCloses(string dialog, string button, string expected)
        {
            Home();
            string got = null;
            if (dialog == "MDialog")
            {
                MDialog.instance.ShowDialog(() => got = "yes", () => got = "no");
            }
            else
            {
                DialogIndicator.instance.ShowDialog(() => got = "yes", () => got = "no");
            }
            // Showing either dialog pauses time, and the press alone must not run a callback.
            Assert.Equal(0f, Time.timeScale);
            TestGame.Run("press " + dialog + "/DialogBg/" + button);
            Assert.Null(got);
            Assert.True(Shown(dialog));

            // These 30 steps let the hide clip reach its end, where the callback runs and time
            // scale goes back to 1.
            TestGame.Run("step 30");
            Assert.Equal(expected, got);
            Assert.False(Shown(dialog));
            Assert.Equal(1f, Time.timeScale);
        }

        // Missions done in a run queue their notices; home shows them one after another.
        [Fact]
        public void MissionNoticesShowOneAfterAnother()
        {
            Home();
            List<MissionDTO> missions = new List<MissionDTO> { Mission(901, "First"), Mission(902, "Second") };
            new MissionManager().HandleMission(missions, 0, 1);
            // Leaving for Powerup and returning to Home is what makes home show the queued
            // notices.
            TestGame.Run(Footer + "Powerup", Footer + "Home");

            // The dialog text begins with the mission title followed by a line break, so
            // StartsWith checks only the title.
            Assert.StartsWith("First\n", TestGame.Text(Dialog + "ScrollPanel/DialogText"));
            TestGame.Run("press " + Dialog + "ButtonOk", "step 30");
            Assert.StartsWith("Second\n", TestGame.Text(Dialog + "ScrollPanel/DialogText"));
            TestGame.Run("press " + Dialog + "ButtonOk", "step 30");
            Assert.False(Shown("DialogIndicator"));
            Assert.False(NotificationCtrl.Instance.hasNotification());
        }

        // A new best that reaches a ball's unlock (wave 11) queues its notice; home shows it after the
        // mission notices, and closing it ends the chain.
        [Fact]
        public void AnUnlockNoticeShowsAtHomeAndTheChainEnds()
        {
            Home();
            PlayerData data = Game.instance.playerData;
            data.stageUnlocked[data.catId] = 10;
            // The notice is queued with the cat's cleared value and 10; its dialog line must match
            // the "drill_cat" localization entry.
            NotificationCtrl.Instance.AddAchiveNotification(data.stageCleared[data.catId], 10);
            TestGame.Run(Footer + "Powerup", Footer + "Home");

            Assert.Equal(LocalizationManager.dictionary["drill_cat"], TestGame.Text(Dialog + "ScrollPanel/DialogText2/Line2"));
            TestGame.Run("press " + Dialog + "ButtonOk", "step 30");
            Assert.False(Shown("DialogIndicator"));
            Assert.False(NotificationCtrl.Instance.hasNotification());
        }

        /// <summary>
        /// Builds a minimal mission with one condition of threshold 1 that rewards 100 of item 1;
        /// the "%s" description is a format placeholder.
        /// </summary>
        private static MissionDTO Mission(int id, string title)
        {
            MissionDTO m = new MissionDTO();
            m.Id = id;
            m.Title = title;
            m.Description = "%s";
            ConditionDTO c = new ConditionDTO();
            c.Threshold = 1;
            c.reward.Add(new ConditionDTO.Reward { ItemId = 1, Count = 100 });
            m.condition.Add(c);
            return m;
        }
    }
}
