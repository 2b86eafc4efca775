// Stand-in for NGUI's UIPanel (unclipped): its region, the screen's size, stays where the panel
// first rested while a scroll view moves it; draws nothing.
using System;
using UnityEngine;

public class UIPanel : UIRect {
    [NonSerialized] private bool mRestKnown;
    [NonSerialized] private Vector3 mRestPosition;

    void Awake() { KeepRest(); }

    private void KeepRest() {
        if (mRestKnown) return;
        mRestKnown = true;
        mRestPosition = transform.localPosition;
    }

    // The local position the panel had when it awoke.
    internal Vector3 restPosition {
        get {
            KeepRest();
            return mRestPosition;
        }
    }

    public override float alpha { set { } }

    public int depth { set { } }

    public float width { get { return Screen.width; } }
    public float height { get { return Screen.height; } }

    public override Vector3[] worldCorners {
        get {
            float hw = width * 0.5f, hh = height * 0.5f;
            var corners = WorldCorners(-hw, -hh, hw, hh);
            var shift = restPosition - transform.localPosition;
            if (transform.parent != null) shift = transform.parent.TransformVector(shift);
            for (int i = 0; i < corners.Length; i++) corners[i] += shift;
            return corners;
        }
    }
}
