// Stand-in for NGUI's TweenPosition: moves its object's local (or world) position from `from` to
// `to` as the tween plays.
using UnityEngine;

public class TweenPosition : UITweener {
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    private Transform mTrans;

    public Transform cachedTransform {
        get {
            if (mTrans == null) mTrans = transform;
            return mTrans;
        }
    }

    public Vector3 value {
        get { return worldSpace ? cachedTransform.position : cachedTransform.localPosition; }
        set {
            if (worldSpace) cachedTransform.position = value;
            else cachedTransform.localPosition = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

    // Gets or adds the tween on go and plays it from the current position to pos.
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace) {
        var comp = go.GetComponent<TweenPosition>();
        if (comp == null) comp = go.AddComponent<TweenPosition>();
        comp.worldSpace = worldSpace;
        comp.from = comp.value;
        comp.to = pos;
        comp.duration = duration;
        comp.tweenFactor = 0f;
        comp.PlayForward();
        return comp;
    }
}
