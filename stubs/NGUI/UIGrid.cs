// Stand-in for NGUI's UIGrid: Reposition lays the active children out in one row, one cell width
// apart, in their sibling order.
using UnityEngine;

public class UIGrid : UIWidgetContainer {
    public float cellWidth = 200f;

    public void Reposition() {
        int x = 0;
        for (int i = 0; i < transform.childCount; i++) {
            var t = transform.GetChild(i);
            if (!t.gameObject.activeSelf) continue;
            t.localPosition = new Vector3(x * cellWidth, 0f, t.localPosition.z);
            x++;
        }
    }
}
