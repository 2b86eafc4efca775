/*
 * Runs the UFO event. After a random delay from the event start it spawns a pooled UFO in lane 2
 * just ahead of the player, if the game is still playing. When the UFO starts rising, a delayed
 * coroutine registers a random number of one-time cow creators with TrafficGenerator, which later
 * calls CreateCowTraffic for each cow. When the UFO is destroyed, the event waits until every
 * registered cow has been made, then stops; stopping removes unused creators and halts coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UfoRoadEventManager : RoadEventManagerAbstract {

    private const int SpawnLineIndex = 2;
    [SerializeField]
    private UFOController _ufoPrefab;

    [SerializeField]
    private float _speedPercentOfPlayerSpeed;

    [SerializeField]
    private Traffic _cowPrefab;
    [SerializeField]
    private RangeInt _cowSpawnRange;
    [SerializeField]
    private float _delayBetweenStartUpAndStartCowSpawnSeconds;
    [SerializeField]
    private RangeValue _delayBetweenWarningShowAndUfoSpawnSeconds;
    int _waitedCows;
    /// <summary>
    /// _waitedCows counts registered creators and _spawndeCows counts cows made;
    /// StopEventAftecrCowsSpawned waits for the two to match.
    /// </summary>
    int _spawndeCows;

    List<Traffic> _trafficCows = new List<Traffic>();

    override protected StatisticsAction statisticsAction {
        get { return StatisticsAction.MeetingUfo; }
    }

    override protected void OnWarningMessage() {
        SoundManager.instance.PlaySfx2D(SoundEffect.WarningUFO);
        WidgetWarning.Show(WidgetWarningType.UFO);
    }

    override protected void OnEventStart() {
        StartCoroutine(SpawnfterDelayAsync());
    }

    IEnumerator SpawnfterDelayAsync() {
        yield return new WaitForSeconds(_delayBetweenWarningShowAndUfoSpawnSeconds.GetRandomInRange());
        if (GamePlay.state != GamePlay.State.PlayingGame) {
            yield break;
        }

        Spawn(SpawnLineIndex);
    }

    void Spawn(int lineIndex) {
        UFOController ufo = GameObjectPool.Create(_ufoPrefab);

        // Vector3.forward has no multiplier, so the UFO starts one unit ahead of the player's z,
        // at the lane offset without the half-lane shift the tank uses.
        ufo.transform.position = new Vector3(0, 0, GamePlay.playerCar.transform.position.z) + Vector3.forward + Vector3.right * Road.instance.GetLaneOffset(lineIndex);
        ufo.transform.rotation = Quaternion.Euler(0, 180, 0);

        // No up callback is passed; only the start of the rise matters here.
        ufo.Init(lineIndex, _speedPercentOfPlayerSpeed, OnUfoDestroy, null, OnStartGoUp);
    }

    void OnStartGoUp() {
        StartCoroutine(SpawnCowsAfterDelay());
    }

    IEnumerator SpawnCowsAfterDelay () {
        yield return new WaitForSeconds(_delayBetweenStartUpAndStartCowSpawnSeconds);
        SpawnCows();
    }

    void SpawnCows() {

        // With no TrafficGenerator the counters are left as they were and no cows are queued.
        if (!TrafficGenerator.instance) {
            return;
        }

        int count = _cowSpawnRange.GetRandomInRange();
        _waitedCows = 0;
        _spawndeCows = 0;
       
        for (int i = 0; i < count; ++i) {
            // Each registration is counted here and matched by one increment in CreateCowTraffic
            // when the generator uses it.
            TrafficGenerator.instance.AddOneTimeSpecialTrafficCreator(CreateCowTraffic);
            ++_waitedCows;
        }
    }

    Traffic CreateCowTraffic (TrafficPool trafficPool, Vector3 position) {
        Traffic traffic = GameObjectPool.Create(_cowPrefab);
        // The Traffic returned by the pool's AddSpecialTrafic, not the raw pooled cow, is what
        // gets tracked and returned.
        Traffic trafficSpecial = trafficPool.AddSpecialTrafic(traffic, position);
        
        _trafficCows.Add(trafficSpecial);

        ++_spawndeCows;
        return trafficSpecial;
    }

    void OnUfoDestroy() {
        StartCoroutine(StopEventAftecrCowsSpawned());
        MusicManager.StopMusicRoadEvent(this);
    }

    IEnumerator StopEventAftecrCowsSpawned () {
        // Checks once per frame.
        while (_spawndeCows < _waitedCows) {
            yield return null;
        }

        Stop();
    }

    override protected void OnEventStoped() {
        if (TrafficGenerator.instance) {
            TrafficGenerator.instance.RemoveAllOneTimeSpecialTrafficCreator();
        }

        _trafficCows.Clear();

        // Also ends any pending UFO spawn, cow spawn or wait for cows started by this manager.
        StopAllCoroutines();
    }

}
