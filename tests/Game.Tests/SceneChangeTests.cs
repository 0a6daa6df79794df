using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class SceneChangeTests
    {
        // The screen fades out, the loading scene comes, and its bar lets the target in once full and after
        // 2 s; a second change asked meanwhile is ignored.
        [Fact]
        public void ChangeSceneFadesPassesTheLoadingSceneAndArrivesAfterTwoSeconds()
        {
            TestGame.Start();
            SceneManager.Instance.ChangeScene("StageSelectScene");
            SceneManager.Instance.ChangeScene("GameScene");
            int frames = 0;
            while (Application.loadedLevelName == "TitleScene" && frames++ < 30)
            {
                EngineHost.Step();
            }
            Assert.Equal("LoadingScene", Application.loadedLevelName);
            Assert.Equal(1f, PanelFading.Instance.GetComponent<Image>().color.a);

            Slider bar = Object.FindObjectOfType<PanelLoading>().slider;
            float last = 0f;
            for (frames = 0; Application.loadedLevelName == "LoadingScene" && frames < 300; frames++)
            {
                last = bar.value;
                EngineHost.Step();
            }
            Assert.Equal("StageSelectScene", Application.loadedLevelName);
            Assert.InRange(frames, 120, 130);
            Assert.Equal(1f, last);
        }
    }
}
