/*
 * Builds a zigzag pattern. The first car goes in the player's current lane at place 0. Then, every
 * _stepSizeInCarPlaces places, cars go in the lanes on either side of the current centre, each
 * with random place jitter, and the centre moves to one of those lanes at random. It reads
 * GamePlay.playerCar, so a player car must exist when it is queried.
 */
using System.Collections.Generic;
using UnityEngine;
 
public class SlalomSpawnGrid : ITrafficSpawnGrid
{
    [SerializeField]
    private int _carPlaceCount = 20;

    [SerializeField]
    private int _stepSizeInCarPlaces = 2;

    [SerializeField]
    private int _stepSizeVariation = 2;

    List<int> _lanesCache = new List<int>(4);

    public override int GetCarPlaceCount()
    {
        return _carPlaceCount;
    }

    public override void QueryPositions(int count, List<TrafficSpawnPoint> spawnPositionsList)
    {
        var centerLaneIndex = GamePlay.playerCar.CurrentLaneIndex;
        var offset = 0;
        // The centre car is added before count is checked.
        spawnPositionsList.Add(new TrafficSpawnPoint(centerLaneIndex, offset));
        offset += _stepSizeInCarPlaces;
        count--;
        // The loop runs to the pattern end or until the count is used up, and it adds at least one
        // lane per step because five lanes always give a neighbour.
        while(offset < _carPlaceCount && count > 0)
        {
            _lanesCache.Clear();
            if (centerLaneIndex - 1 >= 0)
            {
                // Jitter lies in [-variation, variation]. For example, offset 6 with variation 2
                // gives 4 to 8, and the result is capped at _carPlaceCount - 1 so the car stays
                // inside the pattern.
                int inkOffset = offset + Random.Range(-_stepSizeVariation, _stepSizeVariation + 1);
                spawnPositionsList.Add(new TrafficSpawnPoint(centerLaneIndex - 1, Mathf.Min(inkOffset, _carPlaceCount - 1)));
                _lanesCache.Add(centerLaneIndex - 1);
                // Breaking out in the middle of a step skips the centre update and ends the
                // method.
                if (--count == 0)
                {
                    break;
                }
            }

            if (centerLaneIndex + 1 < Road.LaneCount)
            {
                var inkOffset = offset + Random.Range(-_stepSizeVariation, _stepSizeVariation + 1);
                spawnPositionsList.Add(new TrafficSpawnPoint(centerLaneIndex + 1, Mathf.Min(inkOffset, _carPlaceCount - 1)));
                _lanesCache.Add(centerLaneIndex + 1);
                if (--count == 0)
                {
                    break;
                }
            }

            // The next centre is one of the lanes just filled, so the zigzag shifts by one lane
            // per step.
            centerLaneIndex = _lanesCache[Random.Range(0, _lanesCache.Count)];
            offset += _stepSizeInCarPlaces;
        }
    }
}
