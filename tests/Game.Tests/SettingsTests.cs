/*
 * Checks that settings survive a reload: the persistence component's values after a save and a
 * fresh load, its Nuke wipe, and the home config panel's music and tutorial switches.
 */
using UnityEngine;
using Xunit;

// The engine stand-in is one per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    public class SettingsTests
    {
        [Fact]
        public void SquaishSettingsAreBackAfterSaveAndFreshLoad()
        {
            TestGame.FreshDataFolder();
            // Each component is added after EngineHost.Reset, so it can only see what
            // PlayerPrefs.Save wrote before.
            SquaishPersistence first = new GameObject("Persistence").AddComponent<SquaishPersistence>();
            first.ClearedStages = 3;
            // BGM is muted, then SFX, then BGM is unmuted, and the reload reads AudioMute 2 for
            // what this order leaves.
            first.MuteBGM(true);
            first.MuteSFX(true);
            first.MuteBGM(false);
            first.SetSelectCatId(2);
            first.SetDifficulty(1);
            PlayerPrefs.Save();

            EngineHost.Reset();
            SquaishPersistence second = new GameObject("Persistence").AddComponent<SquaishPersistence>();

            Assert.Equal(3, second.ClearedStages);
            Assert.Equal(2, second.AudioMute);
            Assert.Equal(2, second.GetSelectCatId());
            Assert.Equal(1, second.GetInt("difficulty"));

            // Nuke clears every key.
            second.Nuke();
            // Saving again after Nuke makes the wipe itself persist before the third load.
            PlayerPrefs.Save();
            EngineHost.Reset();
            SquaishPersistence third = new GameObject("Persistence").AddComponent<SquaishPersistence>();
            Assert.Equal(0, third.ClearedStages);
            Assert.Equal(0, third.AudioMute);
            Assert.Equal(0, third.GetSelectCatId());
            // HasKey being false shows the difficulty key is gone, not just read back as 0.
            Assert.False(third.HasKey("difficulty"));
        }

        // The settings' music switch mutes at once and is still muted after a restart; the tutorial
        // switch brings the tutorials back when the next run starts.
        [Fact]
        public void TheMusicSwitchMutesAtOnceAndTheTutorialSwitchBringsTheTutorialsBack()
        {
            HomeTests.Home();
            // Marking the first tutorial done makes the tutorial switch's reset visible.
            Game.instance.playerData.tutorialDone[0] = true;
            TestGame.Run("press GameUI/Canvas/Header/Config", "press GameUI/Canvas/Panel_config/Music");
            Assert.True(AudioManager.Instance.bgmMuted);
            Assert.False(AudioManager.Instance.sfxMuted);

            // The asserts come after the stage press and 5 frames, because the tutorial flags are
            // checked once the next run starts.
            TestGame.Run("press GameUI/Canvas/Panel_config/Tutorial", "press GameUI/Canvas/Panel_config/Close",
                "press GameUI/Canvas/Footer/Stage", "step 5");
            Assert.False(Game.instance.playerData.tutorialDone[0]);
            Assert.False(Game.instance.playerData.settingTutorialOn);

            TestGame.Restart();
            Assert.True(AudioManager.Instance.bgmMuted);
        }
    }
}
