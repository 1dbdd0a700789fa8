// Stand-in for the Unity engine (UnityEngine.Debug), written from the game's calls.
// Messages go to the console: logs to standard output, warnings and errors to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write(Console.Out, "", message, null); }
        public static void Log(object message, Object context) { Write(Console.Out, "", message, context); }
        public static void LogWarning(object message) { Write(Console.Error, "Warning: ", message, null); }
        public static void LogError(object message) { Write(Console.Error, "Error: ", message, null); }
        public static void LogException(Exception exception) { Write(Console.Error, "Exception: ", exception, null); }
        public static void LogException(Exception exception, Object context) { Write(Console.Error, "Exception: ", exception, context); }

        static void Write(System.IO.TextWriter to, string kind, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            if (!ReferenceEquals(context, null)) text += "  [" + context.name + "]";
            to.WriteLine(kind + text);
        }
    }
}
