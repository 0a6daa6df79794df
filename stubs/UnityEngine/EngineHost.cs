// Engine stand-in: the host API (what the engine's player would do): scenes, prefabs, resources, frames, input, quit.
using System;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Application.LoadLevel(name) destroys what is not DontDestroyOnLoad, then runs build.
        public static void RegisterScene(string name, Action build)
        {
            Runtime.RegisterScene(name, build);
        }

        // The prefab is built as an asset (no Awake, not in the scene) and answered by Resources.Load(resourcePath).
        public static GameObject RegisterPrefab(string resourcePath, Func<GameObject> build)
        {
            GameObject prefab = Runtime.BuildAsset(build);
            Resources.AddPrefab(resourcePath, prefab);
            return prefab;
        }

        // A prefab without a resource path, for fields that a scene would fill in the inspector.
        public static GameObject MakePrefab(Func<GameObject> build)
        {
            return Runtime.BuildAsset(build);
        }

        public static void RegisterResource(string path, Object asset)
        {
            Resources.AddAssets(path, new Object[] { asset });
        }

        // For Resources.LoadAll (a sprite atlas, for instance).
        public static void RegisterResources(string path, Object[] assets)
        {
            Resources.AddAssets(path, assets);
        }

        // Application.LoadLevel applied at once.
        public static void LoadScene(string name)
        {
            Runtime.LoadLevelNow(name);
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Runtime.Frame();
            }
        }

        // Destroys everything (DontDestroyOnLoad too), forgets scenes, prefabs and resources,
        // resets Time, Input and Random, and reloads PlayerPrefs from the current persistentDataPath.
        public static void Reset()
        {
            Runtime.Reset();
        }

        // OnApplicationQuit everywhere, then PlayerPrefs.Save.
        public static void Quit()
        {
            Runtime.Quit();
        }

        public static void Pause(bool paused)
        {
            Runtime.SendToAll("OnApplicationPause", paused, true);
        }

        public static void SetPointer(Vector3 screenPos, bool pressed)
        {
            Input.SetPointer(screenPos, pressed);
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.SetTouches(touches);
        }

        // True once the game called Application.Quit (the quit itself ran at the end of that frame).
        public static bool QuitRequested
        {
            get { return Runtime.quitRequested; }
        }

        // The last exception a message, coroutine or invoke threw (the engine logs it and goes on); null after Reset.
        public static Exception LastException
        {
            get { return Runtime.lastException; }
        }
    }
}
