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
            SquaishPersistence first = new GameObject("Persistence").AddComponent<SquaishPersistence>();
            first.ClearedStages = 3;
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
            PlayerPrefs.Save();
            EngineHost.Reset();
            SquaishPersistence third = new GameObject("Persistence").AddComponent<SquaishPersistence>();
            Assert.Equal(0, third.ClearedStages);
            Assert.Equal(0, third.AudioMute);
            Assert.Equal(0, third.GetSelectCatId());
            Assert.False(third.HasKey("difficulty"));
        }
    }
}
