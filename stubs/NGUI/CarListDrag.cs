// Stand-in for NGUI's drag on the car list: a finger lifted after moving sideways moves the list
// about one cell with it, and the grid's UICenterOnChild centres the nearest entry. As NGUI's
// camera, the finger reaches it only through its collider, while that collider is on and on the
// screen (the game turns a collider's input off by moving it far away).
using UnityEngine;

public class CarListDrag : MonoBehaviour
{
    public UIScrollView scrollView;
    public UIGrid grid;
    private Vector2 _start;

    private void Update() {
        if (Input.touchCount == 0 || !Reached()) return;
        var touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began) _start = touch.position;
        float dx = touch.position.x - _start.x;
        if (touch.phase != TouchPhase.Ended || Mathf.Abs(dx) < 50f) return;
        scrollView.transform.localPosition += new Vector3(Mathf.Sign(dx) * grid.cellWidth * 0.8f, 0f, 0f);
        grid.GetComponent<UICenterOnChild>().Recenter();
    }

    private bool Reached() {
        var box = GetComponent<BoxCollider>();
        var camera = UICamera.currentCamera;
        if (box == null || !box.enabled || camera == null) return false;
        var p = camera.WorldToViewportPoint(box.WorldBounds().center);
        return p.x >= 0f && p.x <= 1f && p.y >= 0f && p.y <= 1f;
    }
}
