// Stand-in for Unity's Logger (UnityEngine): keeps the log switches; a message passes when logging
// is on and it is an exception or its type is no later than the filter in LogType's order.
namespace UnityEngine
{
    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;

        public LogType filterLogType { get; set; } = LogType.Log;

        internal bool IsLogTypeAllowed(LogType type) {
            return logEnabled && (type == LogType.Exception || type <= filterLogType);
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
}
