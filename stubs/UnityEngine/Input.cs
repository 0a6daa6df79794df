// Engine stand-in: UnityEngine.Input (pointer and touch state the host sets; edges latched each frame).
using System;

namespace UnityEngine
{
    public static class Input
    {
        // Set by the host between frames, latched by NextFrame.
        private static Vector3 pendingPosition;
        private static bool pendingPressed;
        private static bool pendingDown;
        private static bool pendingUp;
        private static Touch[] pendingTouches;

        // The state seen by the game during the current frame.
        private static Vector3 position;
        private static bool pressed;
        private static bool down;
        private static bool up;
        private static Touch[] current = new Touch[0];

        public static Vector3 mousePosition { get { return position; } }

        public static bool GetMouseButton(int button) { return button == 0 && pressed; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= current.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return current[index];
        }

        // EngineHost.SetPointer: the mouse (or the first finger) at screenPos, pressed or not, from the next frame on.
        internal static void SetPointer(Vector3 screenPos, bool isPressed)
        {
            pendingPosition = screenPos;
            if (isPressed && !pendingPressed)
            {
                pendingDown = true;
            }
            if (!isPressed && pendingPressed)
            {
                pendingUp = true;
            }
            pendingPressed = isPressed;
        }

        // EngineHost.SetTouches: the touches of the next frame, phases as given. Afterwards Began/Moved
        // become Stationary and Ended/Canceled touches go away. The first touch also drives the mouse, as on a phone.
        internal static void SetTouches(Touch[] touches)
        {
            pendingTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
            if (pendingTouches.Length > 0)
            {
                TouchPhase p = pendingTouches[0].phase;
                SetPointer(pendingTouches[0].position, p != TouchPhase.Ended && p != TouchPhase.Canceled);
            }
            else
            {
                SetPointer(pendingPosition, false);
            }
        }

        // Called by the engine at the start of each frame, before any Update.
        internal static void NextFrame()
        {
            position = pendingPosition;
            pressed = pendingPressed;
            down = pendingDown;
            up = pendingUp;
            pendingDown = false;
            pendingUp = false;
            if (pendingTouches != null)
            {
                current = pendingTouches;
                pendingTouches = null;
                return;
            }
            int n = 0;
            Touch[] next = new Touch[current.Length];
            foreach (Touch t in current)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    continue;
                }
                Touch s = t;
                s.phase = TouchPhase.Stationary;
                s.deltaPosition = Vector2.zero;
                next[n++] = s;
            }
            Array.Resize(ref next, n);
            current = next;
        }

        // Called by EngineHost.Reset.
        internal static void Reset()
        {
            pendingPosition = position = Vector3.zero;
            pendingPressed = pendingDown = pendingUp = false;
            pressed = down = up = false;
            pendingTouches = null;
            current = new Touch[0];
        }
    }
}
