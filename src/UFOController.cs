/*
 * Drives one pooled UFO along a lane at a share of the player's speed and pulls traffic that
 * enters its trigger toward a magnet point, shrinking and spinning each car until it is close
 * enough to hand back to TrafficGenerator. When the z gap to the player passes
 * _distanceBetweenPlayerToTheUp, it invokes the start-up callback and switches to the Up
 * animation. Completing Up starts the particles and, after a delay, GoOut, whose completion hides
 * and pools the UFO. Larger gaps end capture and finally remove the UFO outright.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Linq;

public class UFOController : MonoBehaviour {

    private const float TimeToLaneSwitch = 0.1f;

    [SerializeField]
    private float _maxDistanceBetweenPlayer;
    [SerializeField]
    private float _distanceBetweenPlayerToTheUp;
    [SerializeField]
    private float _delayBeweenUpAngGoOut;

    [SerializeField]
    private UfoAnimationController _animationController;

    private Transform _trafficMagnetTransform;

    [SerializeField]
    private AnimationCurve _scaleByDistanceCurve;
    [SerializeField]
    private RangeValue _rotateAngleSpeedRange;
    [SerializeField]
    private float _magnetingSpeedMultipler = 1f;
    [SerializeField]
    private float _minMagnetDistanceToDestroy = 0.1f;
    [SerializeField]
    private float _distanceBetweenPlayerAndStopMagnetic;
    [SerializeField]
    private ParticleSystem _particleSystem;

    private Rigidbody _cachedRigidBody;
    private CarController _cachedCarController;
    private Renderer[] _cachedRenderers;

    private int _currentLineIndex;

    protected Action _onDestroy;
    protected Action _onUp;
    protected Action _onStartUp;

    bool _stoped;
    bool _goUp;
    bool _stopmagnetic;
    float _speedInPrefcentOfPlayerSpeed;

    /// <summary>
    /// Cars being pulled in, each with its start distance, start scale and spin; rebuilt in Init.
    /// </summary>
    List<UfoDistanceBetweenTraffic> _magnetingTrafficList;

    /// <summary>
    /// Setting this disables CarController and every child renderer, so a stopped UFO is neither
    /// driven nor drawn.
    /// </summary>
    bool stoped {
        get { return _stoped; }
        set {
            _stoped = value;
            _cachedCarController.enabled = !value;

            for (int i = 0; i < _cachedRenderers.Length; i++) {
                _cachedRenderers[i].enabled = !value;
            }
        }
    }

    void Awake() {
        _cachedRigidBody = GetComponent<Rigidbody>();
        _cachedCarController = GetComponent<CarController>();
        _cachedRenderers = GetComponentsInChildren<Renderer>();

        // Animation state completions come back through OnStateChangeComplete.
        _animationController.EventUfoChangingStateComplete.AddListener(OnStateChangeComplete);

        UfoAdditionalController additional = GetComponentInChildren<UfoAdditionalController>();
        CarRenderer carRenderer = gameObject.GetComponentInChildren<CarRenderer>();
        // Moving the helper under the CarRenderer makes the magnet point and particle system
        // follow that renderer's transform; both references are then read from the helper.
        additional.transform.SetParent(carRenderer.transform);
        _particleSystem = additional.ParticleSystem;
        _trafficMagnetTransform = additional.TrafficMagnetTransform;
    }

    public void Init(int firstLineIndex, float speedInPrefcentOfPlayerSpeed, Action onDestroy, Action onUp, Action onStartUp) {
        // Init runs on each spawn, so the capture list, flags, callbacks, animation state and
        // particles all start fresh here.
        _magnetingTrafficList = new List<UfoDistanceBetweenTraffic>();

        _currentLineIndex = firstLineIndex;

        this._onDestroy = onDestroy;
        _speedInPrefcentOfPlayerSpeed = speedInPrefcentOfPlayerSpeed;

        // Unlike the tank, the lane is passed as a whole number with no half-lane offset.
        _cachedCarController.Init(firstLineIndex, TimeToLaneSwitch);

        stoped = false;
        _goUp = false;
        _stopmagnetic = false;
        this._onUp = onUp;
        this._onStartUp = onStartUp;
        _animationController.SetState(UfoState.Normal);

        SetParticleSystemEnable(false);
    }


    void Update() {

        // Finished cars are collected first and removed after the loop, because removing from a
        // List while foreach walks it throws.
        List<UfoDistanceBetweenTraffic> toDestroy = new List<UfoDistanceBetweenTraffic>();
        foreach(UfoDistanceBetweenTraffic distanceWithTraffic in _magnetingTrafficList) {
            ProccessMagneting(distanceWithTraffic, toDestroy);
        }

        foreach(UfoDistanceBetweenTraffic destroy in toDestroy) {
            _magnetingTrafficList.Remove(destroy);
            // Captured cars are handed back to TrafficGenerator rather than destroyed here.
            TrafficGenerator.instance.DestroyTraffic(destroy.Traffic);
        }
    }

    void ProccessMagneting(UfoDistanceBetweenTraffic distanceWithTraffic, List<UfoDistanceBetweenTraffic> listToDestory) {
        Traffic traffic = distanceWithTraffic.Traffic;

        // Each frame closes the fraction deltaTime * _magnetingSpeedMultipler of the x/y gap,
        // while z is pinned to the UFO's, so the car travels with the UFO along the road.
        traffic.gameObject.transform.position = LerpWithForcedZ(traffic.gameObject.transform.position, _trafficMagnetTransform.position, Time.deltaTime * _magnetingSpeedMultipler);

        float distance = Vector3.Distance(traffic.gameObject.transform.position, _trafficMagnetTransform.transform.position);
        // perc is the share of the start distance left: a car that started 10 away and is now 0.5
        // away gives 0.05, below the default 0.1, so it is queued for removal.
        float perc = distance / distanceWithTraffic.StartDistnace;

        if (perc < _minMagnetDistanceToDestroy) {
            listToDestory.Add(distanceWithTraffic);
        }

        // The spin is applied per frame, not scaled by time; its sign comes from the side the car
        // entered from.
        traffic.gameObject.transform.Rotate(Vector3.forward, distanceWithTraffic.rotationSpeed);

        // The curve is evaluated at progress 1 - perc, which runs from 0 at capture to 1 at the
        // magnet.
        Vector3 toScale = distanceWithTraffic.StartScale * _scaleByDistanceCurve.Evaluate(1 - perc);

        // The new scale is applied only when the current one is not smaller on any axis, so a car
        // can only shrink: at (0.5,0.5,0.5) a target of 0.8 is ignored.
        if (!IsScaleUpper(traffic.gameObject.transform.localScale, toScale)) {
            traffic.gameObject.transform.localScale = toScale;
        }
    }

    bool IsScaleUpper(Vector3 from, Vector3 to) {
        // True when any axis of from is below the same axis of to.
        return from.x < to.x || from.y < to.y || from.z < to.z;
    }

    Vector3 LerpWithForcedZ (Vector3 from, Vector3 to, float time) {
        return new Vector3 {
            x = Mathf.Lerp(from.x, to.x, time),
            y = Mathf.Lerp(from.y, to.y, time),
            z = gameObject.transform.position.z
        };
    }

    void FixedUpdate() {
        if (stoped) {
            return;
        }

        float playerZ = GamePlay.playerCar.transform.position.z;
        float defoultUFOZ = this.transform.position.z;
        float distanceBetweenPlayer = playerZ - defoultUFOZ;

        // While rising, the UFO takes the player's current speed; before that it runs at the
        // configured share of it.
        if (_goUp) {
            _cachedCarController.Speed = GamePlay.playerCar.SpeedInMs;
        } else {
            _cachedCarController.Speed = GamePlay.playerCar.SpeedInMs * _speedInPrefcentOfPlayerSpeed;
        }

        float ufoToPlayerDistance = Mathf.Abs(distanceBetweenPlayer);

        if (!_goUp) {
            // The rise starts once, the first time the gap exceeds _distanceBetweenPlayerToTheUp;
            // later steps skip this check.
            if (ufoToPlayerDistance > _distanceBetweenPlayerToTheUp) {
                _goUp = true;
                _onStartUp.SafetyInvoke();
                _animationController.SetState(UfoState.Up);

            }
        }

        if (!_stopmagnetic) {
            
            // Once set, OnTriggerEnter ignores new traffic, though cars already captured keep
            // being pulled in.
            if (ufoToPlayerDistance > _distanceBetweenPlayerAndStopMagnetic) {
                _stopmagnetic = true;
            }
        }

        // This removal does not wait for the Up or GoOut animation.
        if (Mathf.Abs(distanceBetweenPlayer) > _maxDistanceBetweenPlayer) {
            Stop();
        }
    }

    /// <summary>
    /// Hides the UFO before Destoy runs its callback and returns it to the pool; reached from the
    /// distance check and from GoOut completion.
    /// </summary>
    void Stop() {
        stoped = true;
        Destoy();
    }

    void OnStateChangeComplete(UfoState ufoState) {
        switch (ufoState) {
            // Up completion invokes the up callback, turns the particles on and schedules GoOut;
            // GoOut completion removes the UFO, and other states are ignored.
            case UfoState.Up:
                _onUp.SafetyInvoke();
                StartCoroutine(GoOutAfterDelay());
                SetParticleSystemEnable(true);
                break;
            case UfoState.GoOut:
                Stop();
                break;
        }
    }
    void SetParticleSystemEnable(bool isActive) {

        if(isActive) {
            _particleSystem.Play();
        } else {
            _particleSystem.Stop();
        }
    }

    IEnumerator GoOutAfterDelay() {
        yield return new WaitForSeconds(_delayBeweenUpAngGoOut);
        // Particles stop just as the GoOut animation starts.
        SetParticleSystemEnable(false);
        _animationController.SetState(UfoState.GoOut);
    }

    void OnTriggerEnter(Collider collider) {

        if (_stopmagnetic) {
            return;
        }

        Traffic traffic = collider.gameObject.GetComponent<Traffic>();
        if (traffic) {
            CollisionWithTraffic(collider, traffic);
            return;
        }

      
    }

    protected void CollisionWithTraffic(Collider collision, Traffic traffic) {
        Vector3 collisionVelocity = (collision.transform.position - transform.position).normalized;

        CollisionWithTraffic(collisionVelocity, traffic);
    }

    protected void CollisionWithTraffic(Vector3 dir, Traffic traffic) {
        Vector3 angleM = Vector3.zero;

        if (dir.x > 0) {
            angleM = Vector3.right;
        } else {
            angleM = Vector3.left;
        }

        // The car stops being driven, its collider is disabled so it cannot trigger again and be
        // added twice, and gravity is turned off before ProccessMagneting moves it by transform.
        traffic.GetComponent<CarController>().enabled = false;

        Collider collider = traffic.GetComponent<Collider>();
        collider.enabled = false;

        Rigidbody rigidbody = traffic.GetComponent<Rigidbody>();
        rigidbody.useGravity = false;      

        // The start distance to the magnet point is what perc divides by later; angleM only sets
        // the spin direction.
        UfoDistanceBetweenTraffic distanceBetweenTraffic = new UfoDistanceBetweenTraffic(Vector3.Distance(_trafficMagnetTransform.position, traffic.transform.position), traffic, angleM, _rotateAngleSpeedRange);

        _magnetingTrafficList.Add(distanceBetweenTraffic);
    }

    protected virtual void Destoy() {
        // The callback runs before the UFO goes back to the pool.
        if (_onDestroy != null) {
            _onDestroy();
        }

        GameObjectPool.Destroy(this);
    }

}
