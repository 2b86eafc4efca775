/*
 * Runs the big-donut road event. On start it spawns a random number of donuts one after another
 * ahead of the player's car, each on a random lane, and keeps them in a list. Each frame it
 * returns donuts that have fallen far enough behind the car to the pool, and it stops the event
 * when none remain. Stopping returns any donuts still listed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BigDonutRoadEventManager : RoadEventManagerAbstract
{
    [SerializeField]
    private Transform _donutsSpawnContainer;

    [SerializeField]
    private BigDonutController _bigDonutPrefab;

    [SerializeField]
    private ObscuredFloat _startSpawnY;

    [SerializeField]
    private float _spawnDistance;

    [SerializeField]
    private float _distToDestroy;

    [SerializeField]
    private int _minSpawnCount;

    [SerializeField]
    private int _maxSpawnCount;

    [SerializeField]
    private float _delayBetweenObjectSpawnSeconds;

    private float _bottomY;

    private int _i;

    private List<BigDonutController> _bigDonutsActiveList = new List<BigDonutController>();

    private float carDistance
    {
        get
        {
            // Without a player car, the distance falls back to zero.
            return GamePlay.playerCar ? GamePlay.playerCar.transform.position.z : 0;
        }
    }

    protected override StatisticsAction statisticsAction
    {
        get
        {
            return StatisticsAction.MeetingBigDonut;
        }
    }

    protected override void OnWarningMessage()
    {
        if (GamePlay.state == GamePlay.State.PlayingGame)
        {
            SoundManager.instance.PlaySfx2D(SoundEffect.WarningBigDonuts);
            WidgetWarning.Show(WidgetWarningType.BigDonuts);
        }
    }

    protected override void OnEventStart()
    {
        StartCoroutine(SpawnObjectsAsync());
    }

    private IEnumerator SpawnObjectsAsync()
    {
        // The integer overload excludes the upper bound, so a range of 2 to 5 yields 2, 3 or 4.
        int spawnCount = Random.Range(_minSpawnCount, _maxSpawnCount);
        Debug.Log(string.Format("Start spawn big donuts. Count -> {0}", spawnCount));
        for (int i = 0; i < spawnCount; ++i)
        {
            SpawnObject();
            yield return new WaitForSeconds(_delayBetweenObjectSpawnSeconds);
        }
    }

    private void SpawnObject()
    {
        BigDonutController donut = GameObjectPool.Create(_bigDonutPrefab);
        donut.transform.parent = _donutsSpawnContainer;
        int lineIndex = GetStartLaneIndex();
        float xPos = Road.instance.GetLaneOffset(lineIndex);
        float zPos = carDistance + _spawnDistance;

        // The prefab's own height serves as the floor every spawned donut bounces on, while each
        // donut starts at _startSpawnY.
        _bottomY = _bigDonutPrefab.transform.position.y;
        donut.transform.position = new Vector3(xPos, _startSpawnY, zPos);
        // Init must follow the position change, since it reads the donut's current x as its
        // starting position.
        donut.gameObject.GetComponent<BigDonutAnimationController>().Init(_bottomY, Road.LaneCount, lineIndex);

        _bigDonutsActiveList.Add(donut);
    }

    protected override void OnEventStoped()
    {
        while (_bigDonutsActiveList.Count > 0)
        {
            // Comparing with null also catches destroyed Unity objects, which are dropped without
            // being returned to the pool.
            if (_bigDonutsActiveList[0] == null)
            {
                _bigDonutsActiveList.RemoveAt(0);
                continue;
            }

            GameObjectPool.Destroy(_bigDonutsActiveList[0]);
            _bigDonutsActiveList.RemoveAt(0);
        }
    }

    private void Update()
    {
        _i = 0;
        while (_i < _bigDonutsActiveList.Count)
        {
            if (_bigDonutsActiveList[_i] == null)
            {
                _bigDonutsActiveList.RemoveAt(_i);
            }
            else if (_bigDonutsActiveList[_i].transform.position.z < carDistance - _distToDestroy)
            {
                GameObjectPool.Destroy(_bigDonutsActiveList[_i]);
                _bigDonutsActiveList.RemoveAt(_i);
            }
            _i++;

            // The emptiness check sits inside the loop, so an empty list at the start of a frame,
            // such as before the first spawn, does not stop the event.
            if (_bigDonutsActiveList.Count == 0)
            {
                Stop();
            }
        }
    }

    private int GetStartLaneIndex()
    {
        return Random.Range(0, Road.LaneCount);
    }
}
