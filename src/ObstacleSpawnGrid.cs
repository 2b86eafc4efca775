/*
 * Lays out blocks of obstacles along the grid. Each block picks a random start lane so that
 * _blockWidth adjacent lanes fit on the road. It places up to _blockWidth cars at one car place in
 * distinct lanes through LaneAllocator, then moves the offset on by the block distance plus a
 * random variance. Awake must run before QueryPositions because it creates the allocator.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleSpawnGrid : ITrafficSpawnGrid
{
    private LaneAllocator _laneAllocator;

    [SerializeField]
    private int _carPlaceCount = 5;

    [SerializeField]
    private int _distanceBetweenBlocks = 5;

    [SerializeField]
    private int _distanceBetweenBlocksVariance = 1;

	[SerializeField]
	private int _blockWidth = 3;

    private void Awake()
    {
		_laneAllocator = new LaneAllocator(_blockWidth);
    }

    public override int GetCarPlaceCount()
    {
        return _carPlaceCount;
    }

    public override void QueryPositions(int count, List<TrafficSpawnPoint> spawnPositionsList)
    {
		// Random.Range excludes the upper bound, so with 5 lanes and width 3 the start lane is 0,
		// 1 or 2.
		int maxStartLane = Road.LaneCount - _blockWidth + 1;
        int offset = 0;
        while (count > 0 && offset < _carPlaceCount)
        {
            var startLane = Random.Range(0, maxStartLane);
            _laneAllocator.Init(startLane, startLane + _blockWidth);

			for(int i = 0; i < _blockWidth && count > 0; i++, count--)
			{
				int laneIndex = _laneAllocator.Allocate();
				spawnPositionsList.Add (new TrafficSpawnPoint(laneIndex, offset));
			}
            // The offset grows by distance ± variance, so a distance of 5 with variance 1 adds 4,
            // 5 or 6. It is capped at _carPlaceCount, which ends the loop.
            offset = Mathf.Min(offset + _distanceBetweenBlocks + Random.Range(-_distanceBetweenBlocksVariance, _distanceBetweenBlocksVariance + 1), _carPlaceCount);
        }
    }
}
