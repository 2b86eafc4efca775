/*
 * Runs the tank event in two phases. The warning picks the lane and lights road-lane effects on it
 * and on the lane to its right; OnEventStart then waits a random delay and spawns a pooled tank
 * there if the game is still playing. One second after the spawn the lane effects play their hide
 * animation and are released from RoadRenderer, and stopping the event does the same at once. The
 * tank's destroy callback ends the event through Stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TankRoadEventManager : RoadEventManagerAbstract {

    [SerializeField]
    private TankController _tankPrefab;
    [SerializeField]
    private float _tankSpeedPercentOfPlayerSpeed;
    [SerializeField]
    private float _tankSpawnShiftByZ;
    [SerializeField]
    private RoadLaneEffect _roadLineEffectPrefab;
    [SerializeField]
    private float _delayBetweenWarningShowAndTankSpawnSecondsMax;
    [SerializeField]
    private float _delayBetweenWarningShowAndTankSpawnSecondsMin;

    /// <summary>
    /// Chosen in OnWarningMessage and read later by the spawn, so the tank appears on the lanes the
    /// warning highlighted.
    /// </summary>
    int firstLineIndex;

    /// <summary>
    /// One slot per road lane, holding the effect shown on that lane or null.
    /// </summary>
    readonly RoadLaneEffect[] _activeRoadLineEffects = new RoadLaneEffect[Road.LaneCount];

    override protected StatisticsAction statisticsAction {
        get { return StatisticsAction.MeetingTank; }
    }

    protected override void OnWarningMessage() {
        firstLineIndex = GetFirstLineIndex();
        SoundManager.instance.PlaySfx2D(SoundEffect.WarningTank);
        WidgetWarning.Show(WidgetWarningType.Tank);
        ShowWarningLineEffect(firstLineIndex);
    }

    override protected void OnEventStart() {
        StartCoroutine(SpawnTankAfterDelayAsync());
    }

    IEnumerator SpawnTankAfterDelayAsync() {
        yield return new WaitForSeconds(UnityEngine.Random.Range(_delayBetweenWarningShowAndTankSpawnSecondsMin, _delayBetweenWarningShowAndTankSpawnSecondsMax));

        // Skips the spawn if the game left PlayingGame during the delay.
        if (GamePlay.state != GamePlay.State.PlayingGame) {
            yield break;
        }
        SpawnTank(firstLineIndex);
    }

    void SpawnTank(int firstLineIndex) {
        TankController tank = GameObjectPool.Create(_tankPrefab);
        // Same placement as the galaxy event: _tankSpawnShiftByZ ahead of the player, at the lane
        // offset, then half a lane width to the right.
        tank.transform.position = new Vector3(0, 0, GamePlay.playerCar.transform.position.z) + Vector3.forward * _tankSpawnShiftByZ + Vector3.right * Road.instance.GetLaneOffset(firstLineIndex);
        tank.transform.position = tank.transform.position + Vector3.right * Road.instance.LaneWidth / 2f;
        tank.transform.rotation = Quaternion.Euler(0, 180, 0);


        tank.Init(firstLineIndex, GamePlay.playerCar.DeafaultSpeedInMs * _tankSpeedPercentOfPlayerSpeed, OnTankDestroy);

        StartCoroutine(DeactivateAllLineEffectsAsync());
    }

    void ShowWarningLineEffect(int firstLineIndex) {
        List<RoadLaneEffect> effects = new List<RoadLaneEffect>();
        // The two passes mark lanes firstLineIndex and firstLineIndex + 1, the pair the tank
        // weaves between.
        for (int i = 0; i < 2; ++i) {
            RoadLaneEffect effect = GameObjectPool.Create(_roadLineEffectPrefab);
            effects.Add(effect);
            RoadRenderer.instance.ActivateLaneEffect(firstLineIndex + i, effect);
            effect.GetComponent<TankRoadLaneEffectAnimationController>().Show();
            _activeRoadLineEffects[firstLineIndex + i] = effect;
        }
    }


    IEnumerator DeactivateAllLineEffectsAsync() {
        yield return new WaitForSeconds(1f);
        DeactivateAllLineEffects();
    }

    void DeactivateAllLineEffects() {
        for (int i = 0; i < _activeRoadLineEffects.Length; ++i) {
            if (_activeRoadLineEffects[i] == null) {
                continue;
            }

            // Copies i so each hide callback releases its own lane; a lambda capturing the
            // for-loop variable would see its final value.
            int index = i;
            _activeRoadLineEffects[i].GetComponent<TankRoadLaneEffectAnimationController>().Hide(delegate {
                RoadRenderer.instance.DeactivateLaneEffect(index);
            });
            // Clearing the slot at once means a second call, such as OnEventStoped after the timed
            // one, skips effects that are already hiding.
            _activeRoadLineEffects[i] = null;
        }
    }

    void OnTankDestroy() {
        Stop();
    }

    int GetFirstLineIndex() {
        // Integer Range excludes 4, giving lanes 0 to 3.
        return UnityEngine.Random.Range(0, 4);
    }

    override protected void OnEventStoped() {
        DeactivateAllLineEffects();
    }

}
