using System;
using System.IO;
using Example;
using UnityEngine;

namespace GameTests
{
    // Starts the game for a test as the start does, from a fresh data folder.
    internal static class TestGame
    {
        // A fresh data folder and an empty engine, as at a first start in a new process.
        internal static string FreshDataFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
            EngineHost.Reset();
            PanelLoading.sceneToLoad = "TitleScene";
            return dir;
        }

        // The scenes and prefabs, the boot scene and its frames: the title, signed in.
        internal static void Boot()
        {
            Scenes.RegisterAll();
            EngineHost.LoadScene(Scenes.Boot);
            EngineHost.Step(Program.BootFrames);
        }

        // A first start on a fresh data folder; returns the folder.
        internal static string Start()
        {
            string dir = FreshDataFolder();
            Boot();
            return dir;
        }

        // A second start on the same folder, as after the process ended.
        internal static void Restart()
        {
            EngineHost.Quit();
            EngineHost.Reset();
            PanelLoading.sceneToLoad = "TitleScene";
            Boot();
        }

        // Typed commands, as the start reads them.
        internal static void Run(params string[] commands)
        {
            foreach (string c in commands)
            {
                Program.Run(c);
            }
        }

        // The game's own scene change, and the frames it takes.
        internal static void Goto(string scene)
        {
            SceneManager.Instance.ChangeScene(scene);
            EngineHost.Step(200);
        }
    }
}
