// LoadingScene: the boot scene and the stop between scenes; PanelLoading loads PanelLoading.sceneToLoad.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class LoadingScene
    {
        public static void Build()
        {
            Scenes.AddBasics();
            Transform canvas = Kit.UI("Canvas").transform;
            canvas.gameObject.AddComponent<Canvas>();
            PanelLoading loading = Kit.Add<PanelLoading>(canvas, "PanelLoading");
            loading.slider = Kit.Add<Slider>(canvas, "PanelLoading/Slider");
            Kit.Add<Image>(canvas, "PanelLoading/Image");
        }
    }
}
