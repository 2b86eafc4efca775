// Stand-in for NGUI's EventDelegate: wraps a callback added at run time (not serialized) and runs
// lists of them.
using System;
using System.Collections.Generic;

[Serializable]
public class EventDelegate {
    public delegate void Callback();

    [NonSerialized] private Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }

    public void Execute() {
        if (mCallback != null) mCallback();
    }

    // Re-reads the count each step, so a callback that clears the list ends the run.
    public static void Execute(List<EventDelegate> list) {
        if (list == null) return;
        for (int i = 0; i < list.Count; i++) {
            var d = list[i];
            if (d != null) d.Execute();
        }
    }
}
