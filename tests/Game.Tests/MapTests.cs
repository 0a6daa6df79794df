using UnityEngine;
using Xunit;

namespace GameTests
{
    public class MapTests
    {
        private const string Icons = "press WaveMap/Base/ScrollPanel/Verticle/StageIcon";

        // Unlocked to 21: Stage opens the map (its tutorial closed by a tap) at step 20.
        private static void OpenMap()
        {
            ModeSteps.Home(p =>
            {
                p.stageUnlocked[p.catId] = 21;
                p.tutorialDone[(int)Common.Tutorial.UnlockFirstCat] = true;
                p.tutorialDone[(int)Common.Tutorial.UnlockSecondCat] = true;
            });
            TestGame.Run("press Footer/Stage", "step 10", "tap 540 960", "step 200");
        }

        // A tap on a reached step, then OK: 1 stamina, and the run starts at that step's wave.
        [Fact]
        public void ATeleportCostsOneStaminaAndStartsTheRunAtTheChosenStep()
        {
            OpenMap();
            int stamina = Game.instance.getRealStamina();
            TestGame.Run(Icons + "10", "press WaveMap/ButtonBase/OK", "step 300");
            Assert.Equal("GameScene", Application.loadedLevelName);
            Assert.Equal(stamina - 1, Game.instance.getRealStamina());
            Assert.Equal(11, StageManager.Instance.waveCnt);
        }

        // Step 23 is past the wave reached: the tap is refused and OK keeps the step shown (20).
        [Fact]
        public void AStepNotYetReachedIsRefused()
        {
            OpenMap();
            TestGame.Run(Icons + "23", "press WaveMap/ButtonBase/OK", "step 300");
            Assert.Equal("GameScene", Application.loadedLevelName);
            Assert.Equal(21, StageManager.Instance.waveCnt);
        }
    }
}
