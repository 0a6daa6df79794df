// Engine stand-in: UnityEngine.Application (data folder from GAME_DATA_PATH, scene loads through EngineHost scenes).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // $GAME_DATA_PATH, else ~/.game-data; read each time so that tests can point it elsewhere.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; } = -1;
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.Chinese; }
        }

        // Takes effect at the end of the current frame.
        public static void LoadLevel(string name)
        {
            Runtime.RequestLevel(name);
        }

        // Progress climbs to 0.9 and holds there while allowSceneActivation is false.
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            if (!Runtime.HasScene(levelName))
            {
                return null;
            }
            AsyncOperation op = new AsyncOperation { sceneName = levelName };
            Runtime.RequestLevelAsync(op);
            return op;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL (not opened here): " + url);
        }

        // The host stops at the end of the frame: OnApplicationQuit runs and PlayerPrefs are saved.
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Runtime.quitRequested = true;
        }
    }
}
