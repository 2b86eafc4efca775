/*
 * Runs a road event that injects special traffic cars through the traffic generator and rewards
 * the player when one of them reports a reward collision. The warning resets the reward flag and
 * the tracked cars. The start registers a one-time creator, and each car it creates is hooked to
 * OnGetReward and tracked. The event stops once every tracked car is inactive.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class CapiasRoadEventManager : RoadEventManagerAbstract
{
    [SerializeField]
    private Traffic _capiasPrefab;

    [SerializeField]
    private ObscuredInt _donutsRewardCount;

    [SerializeField]
    private Collectible _droppedDonutPrefab;

    [SerializeField]
    private int _droppedDonutsCount;

    [SerializeField]
    private Vector3 _droppedDonutsRandomSphereMin;

    [SerializeField]
    private Vector3 _droppedDonutsRandomSphereMax;

    private List<Traffic> _trafficCars = new List<Traffic>();

    private bool _gotReward;

    protected override StatisticsAction statisticsAction
    {
        get
        {
            return StatisticsAction.CapiasDone;
        }
    }

    protected override int statisticsValue
    {
        get
        {
            return _gotReward ? 100 : 0;
        }
    }

    protected override void OnWarningMessage()
    {
        _gotReward = false;
        _trafficCars.Clear();

        SoundManager.instance.PlaySfx2D(SoundEffect.WarningCapias);
        WidgetWarning.Show(WidgetWarningType.Capias);
    }

    protected override void OnEventStart()
    {
        if (TrafficGenerator.instance)
        {
            // The generator later calls CreateCapiasTraffic with its pool and a spawn position.
            TrafficGenerator.instance.AddOneTimeSpecialTrafficCreator(CreateCapiasTraffic);
        }
    }

    private Traffic CreateCapiasTraffic(TrafficPool trafficPool, Vector3 position)
    {
        Traffic traffic = GameObjectPool.Create(_capiasPrefab);
        // The pooled car is handed to the traffic pool, and the returned reference is the one that
        // gets hooked and tracked.
        Traffic capias = trafficPool.AddSpecialTrafic(traffic, position);

        capias.OnGetReward = OnGetReward;
        _trafficCars.Add(capias);

        return capias;
    }

    private void OnGetReward(Collision collison)
    {
        PlayerProfile.instance.ChangeDonuts(_donutsRewardCount, true);
        SoundManager.instance.PlaySfx2D(SoundEffect.CapiasGettingReward);

        SpawnDonuts(collison);
        _gotReward = true;
    }

    private void SpawnDonuts(Collision collison)
    {
        // Dropped donuts appear around the mean contact point, each shifted by a random amount per
        // axis between the min and max vectors.
        Vector3 spawnPoint = CalcuateAverageContactPoint(collison.contacts);
        for (int i = 0; i < _droppedDonutsCount; ++i)
        {
            Collectible coll = GameObjectPool.Create(_droppedDonutPrefab);
            coll.transform.parent = transform;
            coll.transform.position = spawnPoint + GetRandomShift();
            coll.GetComponent<Rigidbody>().useGravity = false;
            coll.NotifyCollect();
        }
    }

    private Vector3 CalcuateAverageContactPoint(ContactPoint[] contactPoints)
    {
        int contCount = 0;
        Vector3 sum = Vector3.zero;
        Vector3 center = Vector3.zero;
        for (int i = 0; i < contactPoints.Length; ++i)
        {
            ++contCount;
            sum += contactPoints[i].point;
            // Running mean over the contact points; (0,0,0) and (2,0,0) give (1,0,0), and an empty
            // array gives Vector3.zero.
            center = sum / contCount;
        }

        return center;
    }

    private Vector3 GetRandomShift()
    {
        return new Vector3(
            Random.Range(_droppedDonutsRandomSphereMin.x, _droppedDonutsRandomSphereMax.x),
            Random.Range(_droppedDonutsRandomSphereMin.y, _droppedDonutsRandomSphereMax.y),
            Random.Range(_droppedDonutsRandomSphereMin.z, _droppedDonutsRandomSphereMax.z));
    }

    private void Update()
    {
        // The count check matters because TrueForAll returns true on an empty list, which would
        // stop the event before any car is created.
        if (running && _trafficCars.Count > 0)
        {
            if (_trafficCars.TrueForAll(a => !a.gameObject.activeSelf))
            {
                Stop();
            }
        }
    }

    protected override void OnEventStoped()
    {
        TrafficGenerator.instance.RemoveAllOneTimeSpecialTrafficCreator();
        _trafficCars.Clear();
    }
}
