// Stand-in for NGUI's UICenterOnChild: Recenter moves the scroll view above it at once so that the
// active child nearest the centre of the scroll view's panel sits on that centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour {
    public void Recenter() {
        var scrollView = GetComponentInParent<UIScrollView>();
        if (scrollView == null) return;
        var panel = scrollView.GetComponent<UIPanel>();
        if (panel == null) return;
        var corners = panel.worldCorners;
        var centre = (corners[0] + corners[2]) * 0.5f;

        Transform nearest = null;
        float best = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++) {
            var t = transform.GetChild(i);
            if (!t.gameObject.activeInHierarchy) continue;
            float d = (t.position - centre).sqrMagnitude;
            if (d < best) {
                best = d;
                nearest = t;
            }
        }
        if (nearest == null) return;

        // The offset in the scroll view's parent space, where its localPosition lives.
        var st = scrollView.transform;
        Vector3 target = nearest.position;
        if (st.parent != null) {
            target = st.parent.InverseTransformPoint(target);
            centre = st.parent.InverseTransformPoint(centre);
        }
        var offset = target - centre;
        offset.z = 0f;
        st.localPosition -= offset;
    }
}
