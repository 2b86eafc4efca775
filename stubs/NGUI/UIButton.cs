// Stand-in for NGUI's UIButton: on the OnClick message (sent by the host as UICamera would) runs its
// onClick list while it is enabled; isEnabled follows the collider on its object.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor {
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    public bool isEnabled {
        get {
            if (!enabled) return false;
            var col = GetComponent<Collider>();
            return col != null && col.enabled;
        }
        set {
            if (isEnabled == value) return;
            var col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            else enabled = value;
        }
    }

    void OnClick() {
        if (!isActiveAndEnabled || !isEnabled) return;
        var previous = current;
        current = this;
        EventDelegate.Execute(onClick);
        current = previous;
    }
}
