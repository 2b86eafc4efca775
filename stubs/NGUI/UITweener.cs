// Stand-in for NGUI's UITweener: while enabled, takes its factor from 0 to 1 over duration seconds
// through OnUpdate, then disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
    public static UITweener current;

    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float mFactor;

    public float tweenFactor {
        set { mFactor = Mathf.Clamp01(value); }
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    void Update() {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        mFactor = duration > 0f ? Mathf.Clamp01(mFactor + delta / duration) : 1f;
        // Float steps may stop just short of 1; within a hair counts as the end.
        if (mFactor > 0.99999f) mFactor = 1f;
        bool finished = mFactor >= 1f;
        Sample(mFactor, finished);
        if (!finished) return;
        enabled = false;
        var previous = current;
        current = this;
        EventDelegate.Execute(onFinished);
        current = previous;
    }

    public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

    public void PlayForward() { enabled = true; }

    public void ResetToBeginning() {
        mFactor = 0f;
        Sample(mFactor, false);
    }
}
