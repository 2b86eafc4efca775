// Stand-in for NGUI's AnimatedColor: copies its colour (the field an animation would drive) to
// the widget on its object.
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class AnimatedColor : MonoBehaviour {
    public Color color = Color.white;

    private UIWidget mWidget;

    void OnEnable() {
        mWidget = GetComponent<UIWidget>();
        LateUpdate();
    }

    void LateUpdate() {
        if (mWidget != null) mWidget.color = color;
    }
}
