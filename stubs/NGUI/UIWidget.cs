// Stand-in for NGUI's UIWidget: keeps its size (a rectangle centred on its transform) and computes
// its corners and bounds from it; draws nothing.
using UnityEngine;

public class UIWidget : UIRect {
    [SerializeField] private int mWidth = 100;
    [SerializeField] private int mHeight = 100;

    public Color color { set { } }

    public override float alpha { set { } }

    public int width {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height {
        get { return mHeight; }
        set { mHeight = value; }
    }

    // Left, bottom, right, top edges in local space.
    public Vector4 drawingDimensions {
        get { return new Vector4(-mWidth * 0.5f, -mHeight * 0.5f, mWidth * 0.5f, mHeight * 0.5f); }
    }

    public override Vector3[] worldCorners {
        get {
            var d = drawingDimensions;
            return WorldCorners(d.x, d.y, d.z, d.w);
        }
    }

    // The widget's rectangle in its own local space.
    public Bounds CalculateBounds() { return new Bounds(Vector3.zero, new Vector3(mWidth, mHeight, 0f)); }
}
