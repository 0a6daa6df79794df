using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Example;
using UnityEngine;
using UnityEngine.UI;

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
            NewProcess();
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
            NewProcess();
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

        // The text of the Text at an object path.
        internal static string Text(string path)
        {
            return GameObject.Find(path).GetComponent<Text>().text;
        }

        // Frames, in real time too (requests and uploads travel in real time), until done or the time is
        // up; true when done.
        internal static bool StepUntil(Func<bool> done, double seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                EngineHost.Step();
                Thread.Sleep(10);
            }
            return done();
        }

        // A port of this machine that nothing listens on.
        internal static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        // Where the game server stand-in keeps the files uploaded to it.
        internal static readonly string ServerUploads = Path.Combine(Path.GetTempPath(), "game-uploads-" + Guid.NewGuid().ToString("N"));
        private static string server;

        // The game server stand-in in this process, started once on a free port; its base URL.
        internal static string Server()
        {
            if (server == null)
            {
                int port = FreePort();
                new Thread(() => GameServer.Program.Main(new[] { port.ToString(), "--uploads", ServerUploads })) { IsBackground = true }.Start();
                for (int i = 0; i < 100 && !Answers(port); i++)
                {
                    Thread.Sleep(50);
                }
                server = "http://127.0.0.1:" + port + "/";
            }
            return server;
        }

        private static bool Answers(int port)
        {
            try
            {
                using (TcpClient c = new TcpClient())
                {
                    c.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        // What a new process starts without: the last run's loading target, its SDK sign-in (else the
        // title signs in with its user id at once) and its Game's store listeners. The random numbers
        // start from one seed, so that a test plays the same each time.
        private static void NewProcess()
        {
            UnityEngine.Random.InitState(1);
            PanelLoading.sceneToLoad = "TitleScene";
            PeldaraSDKHelper.hasLogined = false;
            PeldaraSDKHelper.UserInfo = null;
            Soomla.Store.StoreEvents.OnCurrencyBalanceChanged = delegate { };
            Soomla.Store.StoreEvents.OnGoodBalanceChanged = delegate { };
        }
    }
}
