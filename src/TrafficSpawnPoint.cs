/*
 * Defines the spawn-point record (a lane plus a car place within a grid) and the abstract grid
 * base. TrafficGenerator queries a grid for its length in car places and for spawn points appended
 * to a list.
 */
using System.Collections.Generic;
using UnityEngine;

public struct TrafficSpawnPoint
{
    public TrafficSpawnPoint(int _laneIndex, int _carPlace)
    {
        laneIndex = _laneIndex;
        carPlace = _carPlace;
    }

    public int laneIndex;
    public int carPlace;
}

public abstract class ITrafficSpawnGrid : MonoBehaviour
{
    public abstract int GetCarPlaceCount();
    public abstract void QueryPositions(int count, List<TrafficSpawnPoint> spawnPositionsList);
}
