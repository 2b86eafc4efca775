// Stand-in for NGUI's UIToggle: keeps its value; the OnClick message flips it, and every change
// runs the onChange list.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer {
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] private bool mValue;

    public bool value {
        get { return mValue; }
        set {
            if (mValue == value) return;
            mValue = value;
            var previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }

    void OnClick() {
        if (isActiveAndEnabled) value = !value;
    }
}
