/*
 * Drives one pooled tank after its event manager spawns it. Init resets lane, speed and destroy
 * callback and starts three coroutines: weaving between two lanes, repeated camera shake, and a
 * delayed pass-by sound. FixedUpdate hides the tank and returns it to the pool once its z gap to
 * the player exceeds _maxDistanceBetweenPlayer, calling the destroy callback first. A hit on
 * traffic launches the car with a velocity built from the tank's own velocity, while other
 * colliders with ITankCollisionEventReciver receive the tank's Rigidbody instead.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class TankController : MonoBehaviour {

    /// <summary>
    /// Added to the integer lane so CarController gets a fractional lane position between lane
    /// indices.
    /// </summary>
    private const float LineOffset = 0.5f;
    private const float TimeToLaneSwitch = 0.7f;

    [SerializeField]
    private float _maxDistanceBetweenPlayer;
    [SerializeField]
    private PlayerCameraShake _cameraShake;

    [Header("Maneuver settings")]
    [SerializeField]
    private float _delayBeetwenManeurMinSeconds;
    [SerializeField]
    private float _delayBeetwenManeurMaxSeconds;


    [Header("collision settings")]
    [SerializeField]
    private float _velocityForwardMultipler;
    [SerializeField]
    private float _velocityUpMultipler;
    [SerializeField]
    private float _velocitySideMultipler;
    [SerializeField]
    private float _addingAngleOnZ;

    [SerializeField]
    private float _delaySecondsBetwwenTankSpawnAndTankPassSfx;
    [SerializeField]
    private SoundEffect passBySound = SoundEffect.TankPassBy;

    [Header("Sound")]
    [SerializeField]
    private GameObject audioSourcePrefab;
    [SerializeField]
    private AudioClip[] carHitClips;


    private Rigidbody _cachedRigidBody;
    private CarController _cachedCarController;
    private Renderer[] _cachedRenderers;

    int _firstLineIndex;
    int _currentLineIndex;
	
    protected Action _onDestroy;

    AudioSource audioSource;

    bool _stoped;

    /// <summary>
    /// Setting this also disables CarController and all child renderers, so a stopped tank neither
    /// drives nor shows; Init sets it back to false.
    /// </summary>
    bool stoped {
        get { return _stoped; }
        set {
            _stoped = value;
            _cachedCarController.enabled = !value;

            for(int i=0;i<_cachedRenderers.Length;i++) {
                _cachedRenderers[i].enabled = !value;
            }
        }
    }

    void Awake() {
        _cachedRigidBody = GetComponent<Rigidbody>();
        _cachedCarController = GetComponent<CarController>();
        _cachedRenderers = GetComponentsInChildren<Renderer>();

        // Hit sounds play through this child AudioSource rather than through SoundManager.
        GameObject audioSourceInstance = GameObject.Instantiate(audioSourcePrefab);
        audioSourceInstance.transform.parent = transform;
        audioSource = audioSourceInstance.GetComponent<AudioSource>();
    }

    public void Init(int firstLineIndex, float speed, Action onDestroy) {

        // Both start equal, so the first maneuver moves toward the next lane.
        _firstLineIndex = _currentLineIndex = firstLineIndex;

        this._onDestroy = onDestroy;

        _cachedCarController.Speed = speed;

        // Starts the tank at firstLineIndex + 0.5; for lane 1 that is 1.5.
        _cachedCarController.Init(firstLineIndex+LineOffset, TimeToLaneSwitch);
        StartCoroutine(ManeuverAsync());
        StartCoroutine(StartShakeCameraAsync());
        StartCoroutine(PlaySfxSpawnWithDelay());

        stoped = false;
    }

    private IEnumerator PlaySfxSpawnWithDelay() {
        yield return new WaitForSeconds(_delaySecondsBetwwenTankSpawnAndTankPassSfx);
        SoundManager.instance.PlaySfx2D(passBySound);
    }

    private IEnumerator StartShakeCameraAsync() {
        if (_cameraShake == null) {
            yield break;
        }

        // The do-while adds the shake at least once, then repeats it every timeMin seconds while
        // the game state is PlayingGame.
        do {
            GamePlay.playerCamera.AddCameraShake(_cameraShake);

            yield return new WaitForSeconds(_cameraShake.timeMin);
        } while (GamePlay.state == GamePlay.State.PlayingGame);
    }

    /// <summary>
    /// Toggles forever around the start lane: for lane 1 it sets DesiredLane 1.75 and marks lane 2,
    /// then after the next random wait sets 1.25 and marks lane 1 again.
    /// </summary>
    IEnumerator ManeuverAsync() {
        while(true) {
            yield return new WaitForSeconds(UnityEngine.Random.Range(_delayBeetwenManeurMinSeconds, _delayBeetwenManeurMaxSeconds));
            if(_firstLineIndex != _currentLineIndex) {
                _currentLineIndex = _firstLineIndex;
                _cachedCarController.DesiredLane = _firstLineIndex + LineOffset - 0.25f;
            } else {
                _currentLineIndex = _firstLineIndex + 1;
                _cachedCarController.DesiredLane = _firstLineIndex + LineOffset + 0.25f;
            }

        }
    }

    void FixedUpdate() {
        if (stoped) {
            return;
        }

        float playerZ = GamePlay.playerCar.transform.position.z;
        float tankZ = this.transform.position.z;
        // Only z distance counts; the absolute value removes the tank whether it is ahead of or
        // behind the player.
        float distanceBetweenPlayer = playerZ - tankZ;

        if (Mathf.Abs(distanceBetweenPlayer) > _maxDistanceBetweenPlayer) {
            // Stopping first makes later FixedUpdate calls return early once the object is pooled.
            stoped = true;
            Destoy();
        }
    }

    protected virtual void Destoy() {
        // The callback runs before the tank goes back to the pool; the event managers use it to
        // stop their event.
        if (_onDestroy != null) {
            _onDestroy.Invoke();
        }

        GameObjectPool.Destroy(this);
    }

    protected virtual void OnCollisionEnter(Collision collision) {
		
        Traffic traffic = collision.gameObject.GetComponent<Traffic>();

        // Traffic takes priority, so a collider carrying both components is handled only as
        // traffic.
        if (traffic) {
            CollisionWithTraffic(collision, traffic);
            return;
        }

        ITankCollisionEventReciver eventReceiver = collision.gameObject.GetComponent<ITankCollisionEventReciver>();
        if (eventReceiver != null) {
            eventReceiver.OnTankCollisionEnter(collision, _cachedRigidBody);
            return;
        }
    }

    protected void CollisionWithTraffic(Collision collision, Traffic traffic) {
        // Only the x sign of this tank-to-car direction is used later, to pick the side the car is
        // thrown to.
        Vector3 collisionVelocity = (collision.transform.position - transform.position).normalized;

        CollisionWithTraffic(collisionVelocity, traffic);
    }

    protected void CollisionWithTraffic(Vector3 dir, Traffic traffic) {
        float angleOnZ = 0f;
        Vector3 angleM = Vector3.zero;

        if (dir.x > 0) {
            angleOnZ = _addingAngleOnZ;
            angleM = Vector3.right;
        } else {
            angleOnZ = -_addingAngleOnZ;
            angleM = Vector3.left;
        }

        // Turns off the hit car's own driving before the reaction velocity is applied to its
        // Rigidbody.
        traffic.GetComponent<CarController>().enabled = false;
        Rigidbody rigidbody = traffic.GetComponent<Rigidbody>();

        CarCollisionReaction reaction = new CarCollisionReaction(rigidbody);
        Vector3 vek = _cachedRigidBody.velocity;

        // Worked example: tank velocity (0,0,-20), forward multiplier 1, up multiplier 0.5, side
        // multiplier 3 and a car to the right give (3,10,-20), which is then rolled by
        // +_addingAngleOnZ degrees around Z; a car to the left gets -3 on x and the negative
        // angle.
        reaction.velocity = Quaternion.Euler(0, 0, angleOnZ) * (vek * _velocityForwardMultipler + Vector3.up * vek.magnitude * _velocityUpMultipler + angleM * _velocitySideMultipler);

        reaction.Apply(rigidbody);

        PlayHitSound();
    }

    private void PlayHitSound () {
        // No clip is picked or played while sound is disabled.
        if (!SoundManager.IsSoundEnable)
        {
            return;
        }
        // Integer Range excludes Length, so any index from 0 to Length-1 can be picked.
        AudioClip clip = carHitClips[UnityEngine.Random.Range(0, carHitClips.Length)];

        audioSource.clip = clip;
        audioSource.Play();
    }

}
