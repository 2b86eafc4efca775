/*
 * Abstract component base for statistics backends; StatisticsManager calls these three methods on
 * every provider in its list.
 */
using UnityEngine;

public abstract class StatisticsProvider : MonoBehaviour
{
    public abstract void LogEvent(StatisticsAction action, StatisticsCategory category, string label, long value);
    public abstract void LogTiming(StatisticsTimingCategory category, StatisticsTimingName timingName, long timingInterval, string label);
    public abstract void LogScreen(string screenName);
}
