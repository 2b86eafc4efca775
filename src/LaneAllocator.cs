/*
 * Builds a shuffled sequence of lane indices up front and hands it out in order. Init fills the
 * whole container by drawing lanes without replacement and refills the pool once it runs dry, so
 * each run of lanes.Count draws covers every lane once. Allocate then reads the sequence and
 * returns -1 past its end.
 */
using System.Collections.Generic;
using UnityEngine;

public class LaneAllocator
{
    private int[] _container;
    private int _readOffset;
    private List<int> _uniqueList = new List<int>(Road.LaneCount);

    public LaneAllocator(int maxCount)
    {
        _container = new int[maxCount];
        _readOffset = 0;
    }

    /// <summary>
    /// This list is static and shared by every instance. Init(int, int) uses it only as scratch
    /// space before passing it on.
    /// </summary>
    private static List<int> _lanesCache = new List<int>(Road.LaneCount);

    public void Init(int fromLane, int toLane)
    {
        _lanesCache.Clear();
        for (var i = fromLane; i < toLane; i++)
        {
            // Lanes outside 0..LaneCount are dropped, so a range past the road edge yields fewer
            // lanes. For example, Init(2, 5) with maxCount 3 gives lanes {2, 3, 4} and a container
            // such as 4, 2, 3.
            if(i >= 0 && i < Road.LaneCount)
                _lanesCache.Add(i % Road.LaneCount);
        }
        Init(_lanesCache);
    }

    public void Init(List<int> lanes)
    {
        _readOffset = 0;
        _uniqueList.Clear();
        _uniqueList.AddRange(lanes);

        for (var i = 0; i < _container.Length; i++)
        {
            int uniqueElementSelector = Random.Range(0, _uniqueList.Count);
            _container[i] = _uniqueList[uniqueElementSelector];
            _uniqueList.RemoveAt(uniqueElementSelector);
            if (_uniqueList.Count == 0)
            {
                _uniqueList.AddRange(lanes);
            }
        }
    }

    public int Allocate()
    {
        if (_readOffset < _container.Length)
        {
            return _container[_readOffset++];
        }

        return -1;
    }
}
