/*
 * Drives one traffic car's lane-change decision and its reactions to collisions. OnEnable resets
 * the state and picks a random speed and decision distance from TrafficSettings. Init, called
 * after spawning, sets the lane and may override that distance. Update waits until the car is
 * within that distance ahead of the player, asks the other active cars through IsLaneOccupied, and
 * then either steers the CarController into a free neighbouring lane or skips the maneuver for the
 * rest of this activation.
 */
using System;
using UnityEngine;

public class Traffic : MonoBehaviour, IBigDonutCollisionEventReciver
{
    public enum CollisionType
    {
        Reward,
        Punish,
    }

    public enum State
    {
        MoveForward,
        MoveForwardSkipManeuver,
        Maneuver,
    }

    [SerializeField]
    private TrafficSettings _settings;

    [SerializeField]
    private int _deltaScore;

    [SerializeField]
    private float _deltaTime;

    [SerializeField]
	private CollisionType _collisionType;

    [SerializeField]
    private bool _isOneTimeSpawnedCar;

    [SerializeField]
    private SoundEffect _hitWithPlayerCatSoundEffect = SoundEffect.PlayerCarHit;

    public Action<Collision> OnGetReward;

    private bool _isRewardIssued;

    private float _speed;
    private State _state;
    private float _distanceManeuverDecision;
    private CarController _carController;

    public SoundEffect HitWithPlayerCatSoundEffect { get { return _hitWithPlayerCatSoundEffect; } }

    public bool isOneTimeSpawnedCar { get { return _isOneTimeSpawnedCar; } }
    public CollisionType collisionType { get { return _collisionType; } }
    public int deltaScore { get { return _deltaScore; } }
    public float deltaTime { get { return _deltaTime; } }

    public bool isPenaltyCar { get; private set; }

    /// <summary>
    /// Called on another car to ask whether it blocks laneIndex near position. A car farther than
    /// SpawnBlockLength away along z never blocks. A maneuvering car blocks both its current lane
    /// and its target lane.
    /// </summary>
    private bool IsLaneOccupied(Vector3 position, int laneIndex)
    {
        var delta = Mathf.Abs(position.z - transform.position.z);
        if (delta > TrafficGenerator.instance.SpawnBlockLength)
        {
            return false;
        }

        if (_state == State.Maneuver)
        {
            return laneIndex == _carController.ClosestLane || laneIndex == _carController.DesiredLane;
        }
        else
        {
            return laneIndex == _carController.ClosestLane;
        }
    }

    /// <summary>
    /// TrafficPool.Create activates the car, which runs OnEnable, before the generator calls Init.
    /// Values set here therefore replace the ones OnEnable picked.
    /// </summary>
    public void Init(int laneIndex, float laneSwitchProbability, bool isPenaltyCar = false)
    {
        if(_carController != null)
        {
            _carController.Init(laneIndex, UnityEngine.Random.Range(_settings.timeForManeuverMin, _settings.timeForManeuverMax));
        }

        if(GamePlay.state == GamePlay.State.PlayingGame)
        {
            if(laneIndex == GamePlay.playerCar.CurrentLaneIndex)
            {
                // During play, a car in the player's lane decides at the distance the player
                // covers in the longest wait plus the longest maneuver. For example, 72 km/h is 20
                // m/s, and 20 × (2.5 + 0.4) gives 58 m.
                var t = _settings.timeBeforeManeuverMax + _settings.timeForManeuverMax;
                var speedMs = GamePlay.playerCar.SpeedInKmH * (1f / 3.6f);
                _distanceManeuverDecision = speedMs * t;
            }
            else
            {
                // deltaDist can never be below negative infinity, so this car never maneuvers.
                _distanceManeuverDecision = float.NegativeInfinity;
            }
        }
        else if(UnityEngine.Random.Range(0.0f, 1.0f) > laneSwitchProbability)
        {
            _distanceManeuverDecision = float.NegativeInfinity;
        }

        this.isPenaltyCar = isPenaltyCar;
    }

    void OnEnable()
    {
        _state = State.MoveForward;
        _isRewardIssued = false;
        // Settings speeds are in km/h; multiplying by 1/3.6 converts them to m/s.
        _speed = UnityEngine.Random.Range(_settings.minSpeed, _settings.maxSpeed) * (1.0f / 3.6f);
        // The arguments are ordered (end, begin), so with the default settings the distance lies
        // between 20 and 50.
        _distanceManeuverDecision = UnityEngine.Random.Range(_settings.distanceManeuverDecisionEnd, _settings.distanceManeuverDecisionBegin);
        
        _carController = GetComponent<CarController>();
        _carController.Speed = _speed;
        // Re-enables the collider and gravity that OnBigDonutCollisionEnter turned off, since
        // pooled cars are reused.
        _carController.GetComponent<Collider>().enabled = true;
        _carController.GetComponent<Rigidbody>().useGravity = true;
    }

    void Update()
    {
        float carPlayerPosZ = GamePlay.playerCar.transform.position.z;
        float carTrafficPosZ = transform.position.z;
        // deltaDist is positive while this car is ahead of the player, and the decision fires once
        // it drops below _distanceManeuverDecision.
        float deltaDist = carTrafficPosZ - carPlayerPosZ;
        if (_state == State.MoveForward && deltaDist < _distanceManeuverDecision)
        {
            var laneIndex = _carController.ClosestLane;

            // Lanes 0 and 4 are treated as the road edges.
            var canMoveLeft = laneIndex != 0;
            var canMoveRight = laneIndex != 4;

            var position = transform.position;
            var activeTraffic = TrafficGenerator.instance.activeTrafficList;
            foreach (var traffic in activeTraffic)
            {
                if (traffic == this)
                {
                    continue;
                }

                // Stops scanning once both sides are blocked, because no further car can change
                // the outcome.
                if (!canMoveLeft && !canMoveRight)
                {
                    break;
                }

                if (traffic != null)
                {
                    if (canMoveLeft && traffic.IsLaneOccupied(position, laneIndex - 1))
                    {
                        canMoveLeft = false;
                    }
                    if (canMoveRight && traffic.IsLaneOccupied(position, laneIndex + 1))
                    {
                        canMoveRight = false;
                    }
                }
            }

            if (!canMoveLeft && !canMoveRight)
            {
                // This state is left only through OnEnable, so a blocked car never tries again
                // during this activation.
                _state = State.MoveForwardSkipManeuver;
            }
            else
            {
                _state = State.Maneuver;
                if (canMoveLeft && !canMoveRight)
                {
                    _carController.DesiredLane = laneIndex - 1;
                }
                else if (!canMoveLeft && canMoveRight)
                {
                    _carController.DesiredLane = laneIndex + 1;
                }
                else
                {
                    // When both sides are free, a value above 0.5 picks the left lane and any
                    // other value picks the right lane.
                    if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f)
                    {
                        _carController.DesiredLane = laneIndex - 1;
                    }
                    else
                    {
                        _carController.DesiredLane = laneIndex + 1;
                    }
                }

                // The controller waits a random delay within the settings' wait range before it
                // starts the lane change.
                _carController.SetManeuverTimeOut(UnityEngine.Random.Range(_settings.timeBeforeManeuverMin, _settings.timeBeforeManeuverMax));
            }
        }
        else if (_state == State.Maneuver && _carController.DesiredLane == _carController.ClosestLane)
        {
            _state = State.MoveForwardSkipManeuver;
        }
    }

    /// <summary>
    /// Flattens the car and turns off its collider and gravity so it stops taking part in physics.
    /// OnEnable restores them when the car is reused.
    /// </summary>
    public void OnBigDonutCollisionEnter()
    {
        _carController.FlattenByY();
        _carController.GetComponent<Collider>().enabled = false;
        _carController.GetComponent<Rigidbody>().useGravity = false;
        SoundManager.instance.PlaySfx2D(SoundEffect.BigDonutHitTheTrafic, false);
    }

    /// <summary>
    /// Only the first call per activation invokes OnGetReward. The flag is set even when nothing is
    /// subscribed, so later calls do nothing until OnEnable clears it.
    /// </summary>
    public void GetReward(Collision collision)
    {
        if((OnGetReward != null) && !_isRewardIssued)
        {
            OnGetReward.Invoke(collision);
        }
        _isRewardIssued = true;
    }
}
