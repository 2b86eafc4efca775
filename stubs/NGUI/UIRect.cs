// Stand-in for NGUI's UIRect: the base of widgets and panels, with an alpha and four world corners.
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
    public abstract float alpha { set; }

    // Bottom-left, top-left, top-right, bottom-right, in world space.
    public abstract Vector3[] worldCorners { get; }

    protected Vector3[] WorldCorners(float x0, float y0, float x1, float y1) {
        var t = transform;
        return new[] {
            t.TransformPoint(new Vector3(x0, y0, 0f)),
            t.TransformPoint(new Vector3(x0, y1, 0f)),
            t.TransformPoint(new Vector3(x1, y1, 0f)),
            t.TransformPoint(new Vector3(x1, y0, 0f))
        };
    }
}
