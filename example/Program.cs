// The start: it does the engine's part and no more. It registers the scenes and prefabs, loads the boot
// scene, runs frames, prints what the game logs, and does what a player's hand does, from typed commands,
// one a line:
//   tap X Y                  tap the screen at (X, Y)
//   swipe X1 Y1 X2 Y2        swipe from (X1, Y1) to (X2, Y2)
//   press PATH               press the button at an object path (runs its onClick)
//   call PATH METHOD [ARG]   call a method on an object by name, as a message that no tap and no clip sends
//   step N                   run N frames (60 a second)
//   quit
// With no input at all it taps the title and runs on for a few seconds.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        public const int BootFrames = 360;

        public static int Main(string[] args)
        {
            Scenes.RegisterAll();
            EngineHost.LoadScene(Scenes.Boot);
            EngineHost.Step(BootFrames);
            bool typed = false;
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                typed = true;
                if (!Run(line))
                {
                    break;
                }
            }
            if (!typed)
            {
                Run("tap 540 960");
                Run("step 600");
            }
            EngineHost.Quit();
            return 0;
        }

        // Runs one command; false on quit.
        public static bool Run(string line)
        {
            string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#"))
            {
                return true;
            }
            Console.WriteLine("> " + line.Trim());
            switch (w[0])
            {
                case "tap":
                    Swipe(F(w[1]), F(w[2]), F(w[1]), F(w[2]));
                    break;
                case "swipe":
                    Swipe(F(w[1]), F(w[2]), F(w[3]), F(w[4]));
                    break;
                case "press":
                    Press(w[1]);
                    break;
                case "call":
                    Call(w[1], w[2], w.Length > 3 ? string.Join(" ", w, 3, w.Length - 3) : null);
                    break;
                case "step":
                    EngineHost.Step(w.Length > 1 ? int.Parse(w[1]) : 1);
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + w[0]);
                    return true;
            }
            Console.WriteLine("[" + Application.loadedLevelName + ", frame " + Time.frameCount + "]");
            return true;
        }

        private static float F(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        private static void Swipe(float x1, float y1, float x2, float y2)
        {
            const int moves = 6;
            for (int i = 0; i <= moves; i++)
            {
                EngineHost.SetPointer(new Vector3(x1 + (x2 - x1) * i / moves, y1 + (y2 - y1) * i / moves, 0f), true);
                EngineHost.Step();
            }
            EngineHost.SetPointer(new Vector3(x2, y2, 0f), false);
            EngineHost.Step();
        }

        private static void Press(string path)
        {
            GameObject go = GameObject.Find(path);
            Button button = go != null ? go.GetComponent<Button>() : null;
            if (button == null || !button.interactable || !button.enabled)
            {
                Console.WriteLine("no button to press at " + path);
                return;
            }
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                // As the engine does with an exception in a handler: it is logged and play goes on.
                Debug.LogException(e);
            }
            EngineHost.Step();
        }

        private static void Call(string path, string method, string arg)
        {
            GameObject go = GameObject.Find(path);
            if (go == null)
            {
                Console.WriteLine("no object at " + path);
                return;
            }
            if (arg == null)
            {
                go.SendMessage(method);
            }
            else
            {
                int n;
                go.SendMessage(method, int.TryParse(arg, out n) ? (object)n : arg);
            }
            EngineHost.Step();
        }
    }
}
