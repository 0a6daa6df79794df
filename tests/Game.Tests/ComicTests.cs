using UnityEngine;
using Xunit;

namespace GameTests
{
    public class ComicTests
    {
        // A first start pages through the four pages (a tap while a page plays only brings out the skip
        // button); after the last one the comic counts as seen and the first game starts.
        [Fact]
        public void TapsPageThroughTheComicThenAFirstTimerPlaysTheFirstGame()
        {
            ModeSteps.FirstStart();
            TestGame.Run("tap 540 960", "step 200");
            Transform comic = GameObject.Find("Comic").transform;
            Animator pages = comic.GetComponent<Animator>();
            for (int page = 0; page < 4; page++)
            {
                TestGame.Run("tap 540 960");
                Assert.True(pages.GetCurrentAnimatorStateInfo(0).IsName("Page" + (page + 1)));
                Assert.True(comic.Find("SkipButton").GetComponent<Animator>().GetBool("Trigger_Skip_ComeOut"));
                TestGame.Run("step 180");
                Assert.Equal(0, PlayerPrefs.GetInt("ComicOnce", 0));
                TestGame.Run("tap 540 960");
                Assert.True(pages.GetCurrentAnimatorStateInfo(0).IsName("Page" + (page + 1) + "Out"));
                TestGame.Run("step 40");
                if (page < 3)
                {
                    Assert.False(comic.GetChild(page).gameObject.activeSelf);
                    Assert.True(comic.GetChild(page + 1).gameObject.activeSelf);
                }
            }
            TestGame.Run("step 200");
            Assert.Equal(1, PlayerPrefs.GetInt("ComicOnce", 0));
            Assert.Equal("GameScene", Application.loadedLevelName);
        }

        // A player past the first tutorial who has not seen the comic gets it once; skip goes home.
        [Fact]
        public void SkipTakesAPlayerPastTheTutorialHome()
        {
            ModeSteps.FirstStart();
            TestGame.Run("tap 540 960", "step 200", "press Comic/SkipButton", "step 300");
            Game.instance.playerData.tutorialDone[0] = true;
            Game.instance.saveLocalUserData();
            PlayerPrefs.DeleteKey("ComicOnce");
            TestGame.Restart();
            TestGame.Run("tap 540 960", "step 200");
            Assert.Equal("ComicScene", Application.loadedLevelName);
            TestGame.Run("press Comic/SkipButton", "step 200");
            Assert.Equal("StageSelectScene", Application.loadedLevelName);
            Assert.Equal(1, PlayerPrefs.GetInt("ComicOnce", 0));
        }

        // The step intro takes one step per tap, and only when a step is ready (an animation event or a
        // finished slide made it so); the last tap goes home.
        [Fact]
        public void TheStepIntroTakesOneStepPerReadyTapThenGoesHome()
        {
            ModeSteps.FirstStart();
            TestGame.Run("tap 540 960", "step 200", "press Comic/SkipButton", "step 300",
                "call SceneManager ChangeScene StepAnimationScene");
            Assert.True(TestGame.StepUntil(() => GameObject.Find("Step") != null));
            Transform step = GameObject.Find("Step").transform;
            Animator main = step.GetComponent<Animator>();
            TestGame.Run("tap 540 960");
            Assert.False(step.Find("1-step/BlackCat2").gameObject.activeSelf);
            TestGame.Run("step 60", "tap 540 960");
            Assert.True(main.GetCurrentAnimatorStateInfo(0).IsName("FireOn"));
            Assert.True(step.Find("1-step/BlackCat2").gameObject.activeSelf);

            TestGame.Run("step 220", "tap 540 960", "tap 540 960", "step 60");
            Assert.Equal(-Screen.width, step.position.x, 1);
            Assert.False(main.GetCurrentAnimatorStateInfo(0).IsName("WaveAnim"));
            TestGame.Run("tap 540 960");
            Assert.True(main.GetCurrentAnimatorStateInfo(0).IsName("WaveAnim"));

            TestGame.Run("step 130", "tap 540 960", "step 160", "tap 540 960", "step 120");
            Assert.True(main.GetBool("BlackCatRaise"));
            TestGame.Run("tap 540 960", "step 120");
            Assert.True(step.Find("touches/Touch4").gameObject.activeSelf);
            Assert.Equal("StepAnimationScene", Application.loadedLevelName);
            TestGame.Run("tap 540 960", "step 200");
            Assert.Equal("StageSelectScene", Application.loadedLevelName);
        }
    }
}
