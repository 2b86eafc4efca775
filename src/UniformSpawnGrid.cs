
/*
 * Spreads spawn positions for a requested number of cars evenly across a fixed count of places,
 * adding random jitter. Each car gets a lane from an allocator sized PoolSize, which is
 * reinitialized when it has none left. QueryPositions appends to the caller's list without
 * clearing it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UniformSpawnGrid : ITrafficSpawnGrid
{
    private const int PoolSize = 10;
    [SerializeField]
    private int _carPlaceCount = 60;
    [SerializeField]
    private float _carPlaceVariance = 2.0f;

    private LaneAllocator _allocator = new LaneAllocator(PoolSize);

    private void Awake()
    {
        _allocator.Init(0, PoolSize);
    }

    public override int GetCarPlaceCount()
    {
        return _carPlaceCount;
    }

    public override void QueryPositions(int count, List<TrafficSpawnPoint> spawnPositionsList)
    {
        // Even spacing: 60 places and 4 cars give a step of 15, so the base positions are 0, 15,
        // 30 and 45 before jitter and clamping to 0..59.
        float step = (float)_carPlaceCount / count;
        float roundoff = 0f;

        for (int i = 0; i < count; ++i)
        {
            int laneIndex = AllocateLane();
            int posIndex = Mathf.RoundToInt(Mathf.Clamp(roundoff + Random.Range(-_carPlaceVariance, _carPlaceVariance), 0, _carPlaceCount - 1));

            spawnPositionsList.Add(new TrafficSpawnPoint(laneIndex, posIndex));
            roundoff += step;
        }
    }

    private int AllocateLane()
    {
        int index = _allocator.Allocate();
        // A negative index is treated as an exhausted pool, which is reset with Init(0, PoolSize)
        // and then asked again.
        if (index < 0)
        {
            _allocator.Init(0, PoolSize);
            index = _allocator.Allocate();
        }

        return index;
    }
}
