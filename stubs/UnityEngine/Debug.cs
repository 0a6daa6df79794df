// Engine stand-in: UnityEngine.Debug (writes to the console; warnings and errors are prefixed).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object gate = new object();

        private static void Write(string prefix, object message)
        {
            lock (gate)
            {
                Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
            }
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        /// <summary>
        /// Also stores the exception for EngineHost.LastException; Unity's Debug.LogException only
        /// logs it.
        /// </summary>
        public static void LogException(Exception exception) { Runtime.lastException = exception; Write("Exception: ", exception); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
    }
}
