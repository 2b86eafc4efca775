/*
 * Flies a donut toward the on-screen donut widget while spinning it, using a position tween of
 * random duration, then hides it and raises OnFinish. Awake records the start pose, and
 * ResetAnimation and OnDisable put it back for reuse. The destination comes either fresh from a
 * given camera or from a static cache shared by all instances, filled on the first cached request.
 */
using UnityEngine;
using System.Collections;

public class DonutAnimation : MonoBehaviour {
    Vector3 _initPosition;
    Quaternion _initRotation;

    Rigidbody _rigid;
    MeshRenderer _renderer;

    TweenPosition tweener;

    public event System.Action OnFinish;

    public Rigidbody cachedRigidbody {
        get {
            if (_rigid == null) {
                _rigid = GetComponent<Rigidbody>();
            }
            return _rigid;
        }
    }

    public MeshRenderer cachedRenderer {
        get {
            if (_renderer == null) {
                _renderer = GetComponent<MeshRenderer>();
            }
            return _renderer;
        }
    }

    void Awake() {
        _initPosition = transform.position;
        _initRotation = transform.rotation;
    }

    public void WaitAndMoveToWidget(float sec) {
        StartCoroutine(WaitAndMove(sec));
    }

    IEnumerator WaitAndMove(float sec) {
        yield return new WaitForSeconds(sec);
        MoveToWidget();
    }

    /// <summary>
    /// Filled once by the first cached request and never cleared here, so every later cached flight
    /// reuses that world point.
    /// </summary>
    static bool isCachedDestination = false;
    static Vector3 cachedDestination = Vector3.zero;

    /// <summary>
    /// Looks up a camera only while nothing is cached; afterwards it passes null, which works
    /// because a cached request with local false never touches the camera. Stopping coroutines
    /// cancels a pending delayed start.
    /// </summary>
    public void MoveToWidget() {
        StopAllCoroutines();
        Camera nullcamera = null;
        if (!isCachedDestination) {
            nullcamera = GetComponentInParent<Camera>();
        }
        MoveToWidget(nullcamera, true, false);
    }

    public void MoveToWidget(Camera donutCamera, bool useCached, bool local) {
        if (cachedRigidbody) {
            cachedRigidbody.isKinematic = true;
        }

        Vector3 dest = GetDestination(donutCamera, useCached);

        if (local) {
            dest = donutCamera.transform.InverseTransformPoint(dest);
        }

        // A reused tweener restarts from the current position in the chosen space; durations come
        // from Random.value, between 0 and 1 second.
        if (tweener == null) {
            tweener = TweenPosition.Begin(gameObject, Random.value, dest, local);
        } else {            
            tweener.from = local ? tweener.cachedTransform.localPosition : tweener.cachedTransform.position;
            tweener.to = dest;
            tweener.duration = Random.value;
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }       
        tweener.enabled = true;
        // Clearing first keeps exactly one finish callback across reuses.
        tweener.onFinished.Clear();
        tweener.onFinished.Add(new EventDelegate(onTweenetFinished));

        transform.rotation = Random.rotation;
        
        _startRotation = true;
    }

    bool _startRotation = false;
    void Update() {
        if (!_startRotation) return;
        // Spins 10 degrees about each axis per frame until the flight ends.
        transform.Rotate(10 * Vector3.one);
    }

    void onTweenetFinished() {
        _startRotation = false;

        if(cachedRenderer) {
            cachedRenderer.enabled = false;
        }

        if (tweener) { 
            tweener.enabled = false;
        }

        if (OnFinish != null) {
            OnFinish();
        }
    }

    Vector3 GetDestination(Camera mycamera, bool useCached) {
        if (useCached) {
            if (!isCachedDestination) {
                isCachedDestination = true;
                cachedDestination = GetDestination(mycamera);
            }
            return cachedDestination;
        }
        return GetDestination(mycamera);
    }

    /// <summary>
    /// Maps the widget's screen point to the viewport, then back to world at the donut's current
    /// camera depth, so the target lies on the ray through the widget at that depth.
    /// </summary>
    Vector3 GetDestination(Camera mycamera) {
        var pos = ScreenController.instance.widgetDonutScreenPosition;
        var dest = mycamera.ScreenToViewportPoint(pos);
        return mycamera.ViewportToWorldPoint(new Vector3(dest.x, dest.y, mycamera.WorldToViewportPoint(transform.position).z));
    }

    public void ResetAnimation() {
        _startRotation = false;
        transform.position = _initPosition;
        transform.rotation = _initRotation;
        if (cachedRigidbody) {
            cachedRigidbody.isKinematic = false;
        }

        if (tweener) { 
            tweener.enabled = false;
        }
    }

    /// <summary>
    /// Pool despawn restores the pose, physics and the renderer the flight hid, for the next use.
    /// </summary>
    void OnDisable() {
        ResetAnimation();
        if (cachedRenderer) {
            cachedRenderer.enabled = true;
        }
    }
}
