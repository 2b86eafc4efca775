// Stand-in for Unity's ILogger (UnityEngine): the switches of the engine's log.
namespace UnityEngine
{
    public interface ILogger
    {
        bool logEnabled { set; }

        LogType filterLogType { set; }
    }
}
