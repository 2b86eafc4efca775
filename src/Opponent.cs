  using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Opponent : MonoBehaviour {
  #region Member variables

  [SerializeField] Collectible collectiblePrefab;
  [SerializeField] TargetMarker targetMarker;
  [SerializeField] float distanceToPlayer = 100; // the distance to keep with the player
  [SerializeField] float criticalDistance = 10; // the distance where the car will try to match the speed of the player
  [SerializeField] float minSpeed = 5; // in km/h
  [SerializeField] float maxSpeed = 350; // in km/h
  [SerializeField] float speedFilterTime = 0.25f; // in seconds, will filter the speed changes
  [SerializeField] float laneSwitchTime = 0.2f; // in seconds
  [SerializeField] float collisionAvoidDistance = 50; // the distance to keep to traffic ahead
  [SerializeField] ObscuredFloat collectibleSpawnTime = 5.0f;
  [SerializeField] ObscuredFloat collectibleSpawnTimeVariance = 2.0f;

  // The time to leave
  [SerializeField] float progressBeforeLeave = 50;
  float progressToLeave;
  float[] _laneInfo = new float[Road.LaneCount];
  float _timeToNextCollectible;
  float _speed;
  CarController _carController;
  bool _isActive;

  #endregion

  #region Public Properties
  public int Reward {
    get { return 5; } 
  }

  #endregion


  #region Unity Events

  void OnEnable () {
    SetActive(true);
  }

  void OnDisable () {
    SetActive(false);
  }

  void SetActive (bool isActive) {
    if(_isActive != isActive) {
      if(GamePlay.playerCar != null){      // null is possible when stopping playing
        if(isActive) {
          GamePlay.playerCar.NotifyOpponentAppear();
        } else {
          GamePlay.playerCar.NotifyOpponentDisappear();
        }
      }

      if(targetMarker) {
        targetMarker.gameObject.SetActive(isActive);
      }
    
      _isActive = isActive;      
    }
  }

  void Start () {
    _carController = GetComponent<CarController>();

    _carController.Init(Road.LaneInCenter, laneSwitchTime);

    _speed = minSpeed;

    _timeToNextCollectible = collectibleSpawnTime + Random.Range(-collectibleSpawnTimeVariance, collectibleSpawnTimeVariance);

    progressToLeave = GamePlay.progress + progressBeforeLeave;

    // Create target markers
    if(targetMarker) {
      targetMarker = Instantiate(targetMarker.gameObject).GetComponent<TargetMarker>();
      targetMarker.transform.parent = this.transform;
      targetMarker.transform.localPosition = Vector3.zero;
      targetMarker.transform.localRotation = Quaternion.identity;
    }
  }

  void Update () {
    float currDistance = transform.position.z;
    float distance = currDistance - GamePlay.playerCar.transform.position.z;
    float playerSpeed = GamePlay.playerCar.GetComponent<CarController>().Speed;

    // The closerer the player is to the Opponent, the closer the Opponents
    // maximum speed will get to the player's maximum speed
    float f = Mathf.Min(distance / criticalDistance, 1f);
    // At f = 0 the cap equals the player's top speed, at f = 1 it is this car's maxSpeed; a
    // negative distance (player ahead) gives f < 0, which Lerp clamps to 0.
    float currMaxSpeed = Mathf.Lerp(GamePlay.playerCar.MaxSpeed, maxSpeed, f);

    // this is where the magic happens: the opponent car will match the speed of the player car, when the distance get smaller.
    float desiredSpeed = Mathf.Clamp(playerSpeed + (distanceToPlayer - distance) / Time.deltaTime, minSpeed * 0.2777778f, currMaxSpeed * 0.2777778f);

    if(GamePlay.progress > progressToLeave) {
      // Beyond the normal speed clamp so the car pulls away out of sight; the marker and the
      // player notification are dropped here while the object stays alive.
      desiredSpeed = 750f;
      SetActive(false);
    }

    // First-order filter: each frame closes deltaTime / speedFilterTime of the gap, so with 0.25 s
    // and a 60 fps frame about 6.7 % is closed; a deltaTime above speedFilterTime would overshoot.
    _speed += (desiredSpeed - _speed) * Time.deltaTime / speedFilterTime;
    _carController.Speed = _speed;

    // Try to match lane
    for(int i = 0; i < _laneInfo.Length; ++i) {
      // Every lane starts as free up to collisionAvoidDistance, so only traffic closer than that
      // can trigger a lane change.
      _laneInfo[i] = collisionAvoidDistance;
    }

    // Analyze traffic
    var trafficList = TrafficGenerator.instance.activeTrafficList;
    foreach(var t in trafficList) {
      float distZ = t.transform.position.z - currDistance;

      // Not in range?
      if(distZ < -TrafficGenerator.instance.SpawnBlockLength) {
        continue;
      }

      distZ = Mathf.Abs(distZ);

      CarController carController = t.GetComponent<CarController>();
      // Knocked-away cars have their controller disabled and no longer block a lane.
      if(!carController.enabled) {
        continue;
      }
      _laneInfo[carController.ClosestLane] = Mathf.Min(_laneInfo[carController.ClosestLane], distZ);
      // A car changing lanes blocks both the lane it is in and the lane it is heading to.
      _laneInfo[Mathf.RoundToInt(carController.DesiredLane)] = Mathf.Min(_laneInfo[Mathf.RoundToInt(carController.DesiredLane)], distZ);
    }

    if(_laneInfo[_carController.ClosestLane] < collisionAvoidDistance) {
      // Find best available lane
      float maxDistance = 0;
      // Stays -1 when no reachable lane beats a distance of 0; that value is then passed on as the
      // desired lane.
      int targetLane = -1;
      // Assumes exactly five lanes, matching the size of _laneInfo.
      for(int i = 0; i < Road.LaneCount; ++i) {
        if(maxDistance < _laneInfo[i] && IsLaneReachable(_laneInfo, _carController.ClosestLane, i)) {
          maxDistance = _laneInfo[i];
          targetLane = i;
        }
      }
      _carController.DesiredLane = targetLane;
    }

    // Determine whether there's a spawnable collectible
    _timeToNextCollectible -= Time.deltaTime;
    if (_timeToNextCollectible  < 0) {
      float offset = SingletonMonoBehaviour<Road>.instance.GetLaneOffset(_carController.ClosestLane);
      Collectible d = GameObjectPool.Create(collectiblePrefab);
      d.PlaceOnGround(offset, transform.position.z);

      _timeToNextCollectible = collectibleSpawnTime + Random.Range(-collectibleSpawnTimeVariance, collectibleSpawnTimeVariance);
    }
  }

  // Test if the lane specified by the given index is reacheable
  bool IsLaneReachable (float[] laneInfo, int currLane, int laneIndex) {
    if (currLane == laneIndex) {
      return true;
    }

    // Determine switch direction
    int laneSwitch = (currLane > laneIndex ? -1 : 1);

    // make sure the distance is big enough
    int lane = currLane + laneSwitch;
    // Only the lanes between are checked; the target lane's own distance was already weighed by
    // the caller.
    while (lane != laneIndex) {
      // add buffer space for safety
      float maxDistance = laneSwitchTime * _speed * Mathf.Abs(currLane - lane) * 1.5f;

      // Not enough space? fail
      if (laneInfo[lane] - maxDistance < 0) {
        return false;
      }

      lane += laneSwitch;
    }
    return true;
  }

  // check if we hit a traffic car, then knock it away
  void OnCollisionEnter(Collision collision) {
    Traffic t = collision.gameObject.GetComponent<Traffic>();
    if(t != null) {
      // Disabling the controller stops it steering the car and removes it from lane analysis.
      t.GetComponent<CarController>().enabled = false;

      Rigidbody myRigidBody = GetComponent<Rigidbody>();
      Rigidbody rigidBody = collision.collider.attachedRigidbody;

      Vector3 v = myRigidBody.velocity;
      // The hit car takes 90 % of this car's velocity before the explosion push adds to it.
      rigidBody.velocity = v * 0.9f;
      rigidBody.AddExplosionForce(40, collision.contacts[0].point, 30, 0.1f, ForceMode.VelocityChange);
    }
  }

  #endregion
}
