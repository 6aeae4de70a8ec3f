// Stand-in for the Unity engine: Debug. Every line goes to EngineHost.Log and the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Unlike Unity, which marks errors by log type, this stub ignores the flag.
        /// </summary>
        internal static void Write(string line, bool error)
        {
            EngineHost.Log.Add(line);
            Console.Out.WriteLine(line);
        }
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write(Text(message), false); }
        public static void LogWarning(object message) { Write(Text(message), false); }
        public static void LogError(object message) { Write(Text(message), true); }
        public static void LogException(Exception exception) { Engine.LogException(exception); }
    }
}
