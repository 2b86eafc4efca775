// Stand-in for the GoogleAnalyticsV4 component: analytics stand-in. It prints one line per call to
// standard output when printToConsole is set; nothing is sent.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static bool printToConsole;

    public string bundleVersion;

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) {
        Log("event " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
    }

    public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel) {
        Log("timing " + timingCategory + "/" + timingInterval + "/" + timingName + "/" + timingLabel);
    }

    public void LogScreen(string title) { Log("screen " + title); }

    public void StartSession() { Log("session start"); }

    public void StopSession() { Log("session stop"); }

    private static void Log(string line) {
        if (printToConsole) Console.WriteLine("[analytics] " + line);
    }
}
