// Stand-in for Unity's Debug (UnityEngine): writes each message to standard error when the logger
// lets its type through (and the host has not made it quiet); draws nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        internal static bool s_Quiet;
        private static readonly Logger s_Logger = new Logger();

        public static ILogger logger { get { return s_Logger; } }

        public static void Log(object message) { Write(LogType.Log, message); }

        public static void LogFormat(string format, params object[] args) { WriteFormat(LogType.Log, format, args); }

        public static void LogWarning(object message) { Write(LogType.Warning, message); }

        public static void LogWarningFormat(string format, params object[] args) { WriteFormat(LogType.Warning, format, args); }

        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogErrorFormat(string format, params object[] args) { WriteFormat(LogType.Error, format, args); }

        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        private static bool Allowed(LogType type) { return !s_Quiet && s_Logger.IsLogTypeAllowed(type); }

        private static void Write(LogType type, object message) {
            // Each message goes to standard error with its type in brackets in front, where Unity
            // sends it to its Console and log file.
            if (Allowed(type)) Console.Error.WriteLine("[" + type + "] " + (message == null ? "Null" : message.ToString()));
        }

        private static void WriteFormat(LogType type, string format, object[] args) {
            if (Allowed(type)) Write(type, string.Format(format, args));
        }
    }
}
