/*
 * Static entry point that forwards each statistics call to every provider in its list. Nothing is
 * sent when there is no instance, outside play mode, or in the editor unless
 * _sendStatisticsFromEditor is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatisticsManager : SingletonMonoBehaviour<StatisticsManager>
{
    [SerializeField]
    private bool _sendStatisticsFromEditor;

    [SerializeField]
    private List<StatisticsProvider> _providers = new List<StatisticsProvider>();

    private bool isOutputEnabled;

    void Awake()
    {
        // Decided once in Awake; changing the flag later has no effect.
        isOutputEnabled = Application.isPlaying && (!Application.isEditor || _sendStatisticsFromEditor);
    }

    private static bool IsOutputEnabled {
        // False when no instance exists, so calls made without a manager are dropped.
        get { return _instance != null ? _instance.isOutputEnabled : false; }
    }

    public static void LogEvent(
        StatisticsAction action,
        StatisticsCategory category = StatisticsCategory.Event,
        string label = "",
        long value = 0)
    {
        if (IsOutputEnabled) {
            // Providers are called in list order; an exception in one stops the rest.
            for (int i = 0; i < _instance._providers.Count; ++i) {
                _instance._providers[i].LogEvent(action, category, label, value);
            }
        }
    }

    public static void LogTiming(
        StatisticsTimingCategory category,
        StatisticsTimingName timingName,
        long timingInterval,
        string label)
    {
        if (IsOutputEnabled) {
            for (int i = 0; i < _instance._providers.Count; ++i) {
                _instance._providers[i].LogTiming(category, timingName, timingInterval, label);
            }
        }
    }

    public static void LogScreen(string screenName)
    {
        if (IsOutputEnabled) {
            for (int i = 0; i < _instance._providers.Count; ++i) {
                _instance._providers[i].LogScreen(screenName);
            }
        }
    }
}
