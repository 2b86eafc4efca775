// Stand-in for NGUI's UIScrollView: its object is the panel's content, moved by the host's drags;
// ResetPosition puts it back where the panel first rested.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour {
    // Does nothing while the scroll view is inactive or disabled.
    public void ResetPosition() {
        if (!isActiveAndEnabled) return;
        var panel = GetComponent<UIPanel>();
        if (panel != null) transform.localPosition = panel.restPosition;
    }
}
