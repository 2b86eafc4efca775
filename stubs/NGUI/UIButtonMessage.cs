// Stand-in for NGUI's UIButtonMessage: on the OnClick message sends the message functionName to
// the target object (its own object when none), as a scene wires a handler by its name.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour {
    public GameObject target;
    public string functionName;

    void OnClick() {
        if (!enabled || string.IsNullOrEmpty(functionName)) return;
        (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
