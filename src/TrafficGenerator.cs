/*
 * Spawns traffic ahead of the player in chunks and removes it behind. Whenever the next chunk's
 * start comes within spawnDistance of the player, it picks a spawn grid and builds up a fractional
 * car count from TrafficDensity. It then asks the grid for spawn points, converts each one to a
 * world position, takes a car from TrafficPool or from a queued one-time creator, and moves the
 * chunk start on by the grid's length. Cars more than killDistance behind the player go back to
 * the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrafficGenerator : SingletonMonoBehaviour<TrafficGenerator>
{
    [Serializable]
    public class TrafficEntry
    {
        public Traffic traffic;
        public int maxCount = 5;
    }

    [SerializeField]
    private List<TrafficEntry> trafficPrefabs = new List<TrafficEntry>();

    [SerializeField]
    private float spawnDistance = 150;

    [SerializeField]
    private float killDistance = 30.0f;

    [SerializeField]
    private float spawnBlockLength = 5.0f;

    [SerializeField]
    private ITrafficSpawnGrid debugSpawnPattern;

    [SerializeField]
    private List<ITrafficSpawnGrid> spawnPatterns = new List<ITrafficSpawnGrid>();

	private readonly Queue<Func<TrafficPool, Vector3, Traffic>> _oneTimeTrafficCreateMethods = new Queue<Func<TrafficPool, Vector3, Traffic>>();

    public float TrafficDensity { get; set; }
    public float LaneSwitchProbability { get; set; }

    public float SpawnBlockLength { get { return spawnBlockLength; } }

    /// <summary>
    /// Carries the fractional part of the car count between chunks, so low densities still spawn
    /// cars over time.
    /// </summary>
    private float _fcarsToSpawn;
    private float _nextSpawnDistance;

    /// <summary>
    /// Both lists are static scratch buffers shared by every instance, and each is cleared after or
    /// before use.
    /// </summary>
    private static List<TrafficSpawnPoint> _spawnPointsCache = new List<TrafficSpawnPoint>(32);
    private static List<Traffic> toDelete = new List<Traffic>(32);

    public TrafficPool _trafficPool;

    public void Reset()
    {
        TrafficDensity = 0;
        _fcarsToSpawn = 0;
        _nextSpawnDistance = spawnDistance;
        if (_trafficPool != null)
        {
            _trafficPool.DeactivateAll();
        }
        RemoveAllOneTimeSpecialTrafficCreator();
    }

    private void Awake()
    {
        _trafficPool = new TrafficPool(transform, trafficPrefabs);
        if (Application.isPlaying)
        {
            for (var i = 0; i < spawnPatterns.Count; i++)
            {
                // Each serialized pattern is replaced by an instantiated copy under this object,
                // and SelectSpawnGrid returns these copies. Instantiating also runs each grid's
                // Awake, which ObstacleSpawnGrid needs to create its allocator.
                spawnPatterns[i] = Instantiate(spawnPatterns[i]);
                spawnPatterns[i].transform.parent = transform;
            }

            if (debugSpawnPattern != null)
            {
                debugSpawnPattern = Instantiate(debugSpawnPattern);
                debugSpawnPattern.transform.parent = transform;
            }
        }
    }

    public void DestroyTraffic(Traffic traffic)
    {
        _trafficPool.Destroy(traffic);
    }

    public void DeactivateAll()
    {
        _trafficPool.DeactivateAll();
    }

    public List<Traffic> activeTrafficList
    {
        get { return _trafficPool.ActiveList; }
    }

    #region ONE TIME TRAFFIC

    public void SpawnPenaltyCar()
    {
        // Takes a Punish car from the pool and places it 5 units behind the player, in the
        // player's closest lane.
        var traffic = _trafficPool.Create(Traffic.CollisionType.Punish, GamePlay.playerCar.transform.position - Vector3.forward * 5);
        if (traffic != null)
        {
            traffic.Init(GamePlay.playerCar.GetComponent<CarController>().ClosestLane, 0, true);
            // The speed is twice the player's speed, but never below 100.
            traffic.GetComponent<CarController>().Speed = Mathf.Max(100, GamePlay.playerCar.GetComponent<CarController>().Speed * 2); 
        }
    }

	public void AddOneTimeSpecialTrafficCreator(Func<TrafficPool, Vector3, Traffic> createMethod)
	{
        if(createMethod == null)
        {
            return;
        }

		_oneTimeTrafficCreateMethods.Enqueue(createMethod);
	}

	public void RemoveAllOneTimeSpecialTrafficCreator()
	{
		_oneTimeTrafficCreateMethods.Clear();
	}

    #endregion ONE TIME TRAFFIC 


    void Update()
    {
        if (!GamePlay.playerCar)
        {
            return;
        }

        var playerPosZ = GamePlay.playerCar.transform.position.z;
        if (_nextSpawnDistance - playerPosZ < spawnDistance)
        {
            var spawnGrid = SelectSpawnGrid();
            // For example, TrafficDensity 0.5 with a grid of 20 places adds 0.01 × 0.5 × 5 × 20 =
            // 0.5 cars.
            _fcarsToSpawn += 0.01f * TrafficDensity * 5 * spawnGrid.GetCarPlaceCount();

            // Only the integer part is spawned, and the remainder carries over. For example, 1.7
            // spawns 1 car and keeps 0.7.
            var carsToSpawn = (int)_fcarsToSpawn;
            _fcarsToSpawn -= carsToSpawn;
            spawnGrid.QueryPositions(carsToSpawn, _spawnPointsCache);

            foreach (var spawnPoint in _spawnPointsCache)
            {
                // Centres the car in its place along z. For example, place 2 with a block length
                // of 5 gives the chunk start plus 12.5.
                Vector3 position = new Vector3(Road.instance.GetLaneOffset(spawnPoint.laneIndex), 0.0f, _nextSpawnDistance + (spawnPoint.carPlace + 0.5f) * spawnBlockLength);
                // The stock check always uses the Punish list, even when a one-time creator will
                // supply the car.
                if (!_trafficPool.IsCanCreate(Traffic.CollisionType.Punish, position))
                {
                    continue;
                }

                Traffic traffic;
                // Queued one-time creators are used first-in, first-out, one per spawn point that
                // passes the stock check.
                if (_oneTimeTrafficCreateMethods.Count > 0)
                {
                    var method = _oneTimeTrafficCreateMethods.Dequeue();
                    traffic = method.Invoke(_trafficPool, position);
                }
                else
                {
                    traffic = _trafficPool.Create(Traffic.CollisionType.Punish, position);
                }

                if (traffic != null)
                {
                    traffic.Init(spawnPoint.laneIndex, LaneSwitchProbability);
                }
            }

            // Cleared here because the buffer is shared and the grids append to it rather than
            // replace its contents.
            _spawnPointsCache.Clear();
            // The next chunk begins right after this grid's full length, whether or not any cars
            // spawned.
            _nextSpawnDistance += spawnGrid.GetCarPlaceCount() * spawnBlockLength;
        }

        var distanceToKillGates = playerPosZ - killDistance;

        // Cars are collected first and destroyed afterwards, because Destroy removes them from the
        // ActiveList being iterated.
        toDelete.Clear();
        var activeList = _trafficPool.ActiveList;
        for (var i = 0; i < activeList.Count; i++)
        {
            var car = activeList[i];
            if (car.transform.position.z < distanceToKillGates)
            {
                toDelete.Add(car);
            }
        }

        for (var j = 0; j < toDelete.Count; j++)
        {
            _trafficPool.Destroy(toDelete[j]);
        }
    }

    /// <summary>
    /// The debug pattern, when set, overrides the random choice. Otherwise each pattern is equally
    /// likely.
    /// </summary>
    ITrafficSpawnGrid SelectSpawnGrid()
    {
        if (debugSpawnPattern != null)
        {
            return debugSpawnPattern;
        }

        return spawnPatterns[UnityEngine.Random.Range(0, spawnPatterns.Count)];
    }

}
