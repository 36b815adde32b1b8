// Stand-in for the Unity engine: UnityEngine.Debug, the log, written to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogError(object message) => Console.Out.WriteLine("ERROR: " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => LogError(exception);
    }
}
