/*
 * Hands out free cells in a grid of lanes by car places, one at a time. Clear marks every cell
 * free. Allocate claims a cell in one lane within a range of places, starting at a random place
 * and searching outward when that cell is taken.
 */
using UnityEngine;

public class GridAllocator
{
    private bool[,] _status;
    private int _carPlaceCount;

    public GridAllocator(int carPlaceCount)
    {
        // A new bool array is all false, so every cell reads as occupied and Allocate returns -1
        // until Clear has run.
        _status = new bool[Road.LaneCount, carPlaceCount];
        _carPlaceCount = carPlaceCount;
    }

    public void Clear()
    {
        for(int laneIndex = 0; laneIndex < Road.LaneCount; laneIndex++)
        {
            for(int i = 0; i < _carPlaceCount; i ++)
            {
                _status[laneIndex, i] = true;
            }
        }
    }

    /// <summary>
    /// Picks a random start in [fromCarPlace, toCarPlace), then scans higher places, then lower
    /// ones, and claims the first free cell. Returns -1 when the range is full. For example, with
    /// range 0..5 and start 3 taken, it tries 4, then 2, 1 and 0.
    /// </summary>
    public int Allocate(int laneIndex, int fromCarPlace = 0, int toCarPlace = -1)
    {

        if(toCarPlace == -1)
        {
            toCarPlace = _carPlaceCount;
        }

        var startIndex = Random.Range(fromCarPlace, toCarPlace);
        if (_status[laneIndex, startIndex])
        {
            _status[laneIndex, startIndex] = false;
            return startIndex;
        }

        for (int i = startIndex + 1; i < toCarPlace; i++)
        {
            if (_status[laneIndex, i])
            {
                _status[laneIndex, i] = false;
                return i;
            }
        }

        for (int i = startIndex - 1; i >= fromCarPlace; i--)
        {
            if (_status[laneIndex, i])
            {
                _status[laneIndex, i] = false;
                return i;
            }
        }

        return -1;
    }
}
