// Stand-in for NGUI's UICamera: holds the camera of the current UI event, which the host sets
// before it sends a tap's OnPress and OnClick messages.
using UnityEngine;

public class UICamera : MonoBehaviour {
    public static Camera currentCamera;
}
