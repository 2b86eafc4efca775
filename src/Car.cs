/*
 * Moves a car between road lanes by setting its rigidbody velocity each physics tick, eases its
 * heading toward that sideways motion, and blinks light flares on the side it is moving to. Init
 * fixes the per-tick step. FixedUpdate reads the lane from the x position, steps toward
 * DesiredLane and writes the velocity, which Update reads for rotation and lights. OnEnable and
 * OnDisable pair flare creation and release with the rotation freeze. PlayerCameraShake holds
 * min/max ranges as a data asset. CarCollisionReaction snapshots a rigidbody's velocities and
 * writes them back.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "shake", menuName = "Camera shake")]
public class PlayerCameraShake : ScriptableObject {
	public float timeMin = 0.1f;
	public float timeMax = 0.15f;

	public float ampMin = 0.1f;
	public float ampMax = 0.15f;

	public float oscillationsMin = 2;
	public float oscillationsMax = 2.5f;
}

public class CarCollisionReaction {
	public Vector3 velocity;
	public Vector3 angularVelocity;

	/// <summary>
	/// A null body leaves both vectors at zero; otherwise the body's current velocities are
	/// captured at construction.
	/// </summary>
	public CarCollisionReaction(Rigidbody body = null) {
		if (body != null) {
			Extract(body);
		} 
	}

	public void Extract(Rigidbody body) {
		velocity = body.velocity;
		angularVelocity = body.angularVelocity;
	}

	public void Apply(Rigidbody body) {
		body.velocity = velocity;
		body.angularVelocity = angularVelocity;
	}
}

public class CarController : MonoBehaviour {
	private const float Epsilon = 0.001f;
	/// <summary>
	/// Smoothing rate per second for the heading: each frame closes Time.deltaTime * 10 of the
	/// remaining angle gap.
	/// </summary>
	private const float AngleFilter = 10.0f;

	[SerializeField] CarControllerSettings _settings = null;
	[SerializeField] Vector3 leftLightPosition = Vector3.zero;
	[SerializeField] Vector3 rightLightPosition = Vector3.zero;

	SelsarioFlare leftLightFlare = null;
	SelsarioFlare rightLightFlare = null;

	float _blinkTime = 0.0f;
	bool _blinkEffectTrigger = false;
    float _currLane;

    Rigidbody _rigidbody;
	float _invLaneWidth;
	float _invFixedDelta;
	float _singleTickDelta;
    float _angle;

    float _timeOut = 0.0f;

    Vector3 _velocity = Vector3.zero;

    Vector3 _defaultScale;
    [SerializeField] Vector3 _scaledAterflattenByY = new Vector3(1, 0.1f, 1);

    /// <summary>
    /// Positions are only applied when flares are created in OnEnable, so a change shows on the
    /// next enable; a null transform puts that flare at the car's origin.
    /// </summary>
    public void SetLightPositions(Transform left, Transform right) {
        leftLightPosition = left != null ? left.localPosition : Vector3.zero;
        rightLightPosition = right != null ? right.localPosition : Vector3.zero;
	}

	public float Speed { get; set; }

	public float DesiredLane { get; set; }

	public int ClosestLane {
		get {
			return Road.instance.ClampLaneIndex(Mathf.RoundToInt(_currLane));
		}
	}

    void Awake() {
        _defaultScale = new Vector3(gameObject.transform.localScale.x, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
    }

    public void OnEnable() {
        // Restores the scale captured in Awake, undoing FlattenByY on a reused car.
        gameObject.transform.localScale = new Vector3(_defaultScale.x, _defaultScale.y, _defaultScale.z);

        _rigidbody = GetComponent<Rigidbody>();
        _rigidbody.constraints = RigidbodyConstraints.FreezeRotation;

        if (!PlayerCarLibrary.isInstantiatingPlayerCars) {
            leftLightFlare = GameObjectPool.Create (_settings.flarePrefab);
            if (leftLightFlare != null) {
                leftLightFlare.color = _settings.flareColorStopLight;
                leftLightFlare.transform.parent = transform;
                leftLightFlare.transform.localPosition = leftLightPosition;
            }   

            rightLightFlare = GameObjectPool.Create (_settings.flarePrefab);
            if (rightLightFlare != null) {
                rightLightFlare.color = _settings.flareColorStopLight;
                rightLightFlare.transform.parent = transform;
                rightLightFlare.transform.localPosition = rightLightPosition;
            }	
        }
    }

    public void OnDisable() {
        if (!PlayerCarLibrary.isInstantiatingPlayerCars) {
            GameObjectPool.Destroy(rightLightFlare);
            GameObjectPool.Destroy(leftLightFlare);
        }

        _rigidbody.constraints = RigidbodyConstraints.None;
    }

    /// <summary>
    /// Must run before steering works: until then the step is zero, so every lateral move clamps to
    /// zero. Example: lane width 3, switch time 0.5 s and fixed step 0.02 s give 0.02 * 6 = 0.12
    /// units per tick, so one lane takes 25 ticks.
    /// </summary>
    public void Init(float currLane, float timeToLaneSwitch) {
        _invLaneWidth = 1.0f / Road.instance.LaneWidth;
        _invFixedDelta = 1.0f / Time.fixedDeltaTime;
        _singleTickDelta = Time.fixedDeltaTime * (Road.instance.LaneWidth / timeToLaneSwitch);

        _currLane = currLane;
        DesiredLane = currLane;

        _angle = 0.0f;

        _timeOut = 0.0f;
    }

    public void SetManeuverTimeOut (float time) {
        _timeOut = time;
    }

    void FixedUpdate() {
        _timeOut -= Time.fixedDeltaTime;
        if (_timeOut < 0.0f) {
            _timeOut = 0.0f;
        }

        _currLane = transform.position.x * _invLaneWidth + Road.LaneInCenter;

        // Lateral distance to the desired lane in world units, zero while the maneuver time-out
        // runs. It is then snapped to zero inside Epsilon and clamped to one tick's step either
        // way.
        float delta = _timeOut > 0.0f ? 0.0f : (DesiredLane - _currLane) * Road.instance.LaneWidth;
        if (delta > -Epsilon && delta < Epsilon) {
            delta = 0.0f;
        } else if (delta > 0) {
            if (delta > _singleTickDelta) delta = _singleTickDelta;
        } else if (delta < 0) {
            if (delta < -_singleTickDelta) delta = -_singleTickDelta;
        } 

        // Moves the lane to where this tick's step lands, which Update and ClosestLane read until
        // the next tick re-derives it from x.
        _currLane += delta * _invLaneWidth;

        // Dividing by the fixed step makes the body cover exactly delta this tick, e.g. 0.12 /
        // 0.02 = 6 units per second sideways, before GamePlay.speedFactor scales the whole vector.
        _velocity.x = delta * _invFixedDelta;
        _velocity.y = 0;
        _velocity.z = Speed;

        _rigidbody.velocity = _velocity * GamePlay.speedFactor;
    }

	void Update () {
        if (_velocity.sqrMagnitude > Epsilon) {
            // Half the heading of the unscaled velocity: with x 6 and z 20, atan2 is about 0.29
            // rad, so the target is about 0.146 rad. Below the squared-speed tolerance the last
            // angle is held.
            var targetAngle = 0.5f * Mathf.Atan2(_velocity.x, _velocity.z);

            _angle += (targetAngle - _angle) * Time.deltaTime * AngleFilter;
            
            transform.rotation = Quaternion.Euler(0, 180 + _angle * Mathf.Rad2Deg, 0);
		}
        
        if (leftLightFlare != null && rightLightFlare != null) {
			float dt = DesiredLane - _currLane;
			
			if (!_blinkEffectTrigger) {
				if (dt < -Epsilon || dt > Epsilon) {
					_blinkEffectTrigger = true;
					_blinkTime = 0.0f;
					
					leftLightFlare.color = _settings.flareColorInvisible;
                    rightLightFlare.color = _settings.flareColorInvisible;
                }
            }

			if (dt >= -Epsilon && dt <= Epsilon) {
				_blinkEffectTrigger = false;
				leftLightFlare.color = _settings.flareColorStopLight;
                rightLightFlare.color = _settings.flareColorStopLight;
            }
			
			if (_blinkEffectTrigger) {
				_blinkTime += Time.deltaTime;
				// Wraps the timer into one period; lights are on for the first 70%, e.g. 0.56 s of
				// a 0.8 s period.
				if (_blinkTime > _settings.flareBlinkPeriod) {
					_blinkTime -= _settings.flareBlinkPeriod;
				}
				
				var t = _blinkTime < _settings.flareBlinkPeriod * 0.7f;
				
				// Only the flare on the side of travel blinks; the other stays hidden from the
				// start of the cycle.
				if (DesiredLane < _currLane) {
					leftLightFlare.color = t ? _settings.flareColorTurnLight : _settings.flareColorInvisible;
				} else {
					rightLightFlare.color = t ? _settings.flareColorTurnLight : _settings.flareColorInvisible;
				}
			}
		} 
	}

    public void FlattenByY () {
        gameObject.transform.localScale = _scaledAterflattenByY;
    }
}
