// The scenes the code loads, each made by a builder as the editor would have laid it out, and the
// prefabs it loads or spawns.
using UnityEngine;

namespace Example
{
    public static class Scenes
    {
        // The first scene: the loading screen on its way to the title (PanelLoading's default target).
        public const string Boot = "LoadingScene";

        public static void RegisterAll()
        {
            Prefabs.Register();
            EngineHost.RegisterScene("LoadingScene", LoadingScene.Build);
            EngineHost.RegisterScene("TitleScene", TitleScene.Build);
            EngineHost.RegisterScene(TouchToStartLabelController.COMIC_SCENE, ComicScene.Build);
            EngineHost.RegisterScene("StageSelectScene", HomeScene.Build);
            EngineHost.RegisterScene("GameScene", GameScene.Build);
            EngineHost.RegisterScene("TianTiChallenge", TianTiScene.Build);
            EngineHost.RegisterScene(ConfigScript.STAFF_SCENE, StaffScene.Build);
            EngineHost.RegisterScene(StepAnimationScene.Name, StepAnimationScene.Build);
            EngineHost.RegisterScene("ResultScene", ResultScene.Build);
        }

        // What every scene holds: the main camera, the event system, and the SceneManager with its fade
        // (PanelFading drives the Image on its own object; the first one stays across scene loads).
        public static void AddBasics()
        {
            GameObject cam = Kit.Obj("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            Kit.Obj("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            GameObject manager = Kit.UI("SceneManager");
            manager.AddComponent<SceneManager>().PERSISTENCE_PREFAB = PersistencePrefab.Persistence;
            manager.AddComponent<UnityEngine.UI.Image>();
            manager.AddComponent<PanelFading>();
        }
    }
}
