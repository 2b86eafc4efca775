/*
 * Sends statistics to an instantiated GoogleAnalyticsV4 child, passing enum values by name, and
 * starts or stops its session as the app gains or loses focus.
 */
using UnityEngine;
using System;

public class GoogleAnalyticsStatisticsProvider : StatisticsProvider
{
    [SerializeField]
    private GoogleAnalyticsV4 googleAnalyticPrefab;

    GoogleAnalyticsV4 googleAnalytic;
    
    void Awake()
    {
        // The version is set on the prefab before Instantiate so the copy carries it.
        googleAnalyticPrefab.bundleVersion = JCSystemInfo.SystemInfo.Version;
        googleAnalytic = Instantiate(googleAnalyticPrefab);
        googleAnalytic.transform.parent = transform;
    }

    public override void LogEvent(StatisticsAction action, StatisticsCategory category, string label, long value)
    {
        // The tracker takes category before action, the reverse of this method's order.
        googleAnalytic.LogEvent(category.ToString(), action.ToString(), label, value);
    }

    public override void LogTiming(StatisticsTimingCategory category, StatisticsTimingName timingName, long timingInterval, string label)
    {
        googleAnalytic.LogTiming(category.ToString(), timingInterval, timingName.ToString(), label);
    }

    public override void LogScreen(string screenName)
    {
        googleAnalytic.LogScreen(screenName);
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus) {
            googleAnalytic.StartSession();
        }
        else {
            googleAnalytic.StopSession();
        }
    }
}
