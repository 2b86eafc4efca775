// Stand-in for NGUI's NGUIMath: the world bounds of the widgets under a transform.
using UnityEngine;

public static class NGUIMath {
    // Encapsulates the world corners of the enabled widgets on active objects under trans; with
    // none, an empty box at trans.position.
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans) {
        var bounds = new Bounds(trans.position, Vector3.zero);
        bool any = false;
        foreach (var w in trans.GetComponentsInChildren<UIWidget>()) {
            if (!w.enabled) continue;
            foreach (var c in w.worldCorners) {
                if (any) bounds.Encapsulate(c);
                else bounds = new Bounds(c, Vector3.zero);
                any = true;
            }
        }
        return bounds;
    }
}
