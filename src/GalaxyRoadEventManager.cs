/*
 * Runs the galaxy road event. OnEventStart picks a random lane and spawns a pooled
 * GalaxyController ahead of the player, giving it a speed and OnTankDestroy, and that callback
 * ends the event through Stop. OnWarningMessage only plays the warning sound and shows the warning
 * widget, and stopping needs no cleanup.
 */
using System;
using UnityEngine;

public class GalaxyRoadEventManager : RoadEventManagerAbstract {

    [SerializeField]
    private GalaxyController galaxyPrefab;
    [SerializeField]
    private float _tankSpeedPercentOfPlayerSpeed;
    [SerializeField]
    private float _tankSpawnShiftByZ;

    override protected StatisticsAction statisticsAction {
        get { return StatisticsAction.MeetingGalaxy; }
    }
	

    int GetFirstLineIndex() {
        // Integer Random.Range excludes the upper bound, so the lane is 0, 1, 2 or 3.
        return UnityEngine.Random.Range(0, 4);
    }

    override protected void OnEventStart() {
        int firstLine = GetFirstLineIndex();

        Spawn(firstLine);
    }

    override protected void OnEventStoped() {
        
    }

    override protected void OnWarningMessage() {
        SoundManager.instance.PlaySfx2D(SoundEffect.WarningGalaxy);
        WidgetWarning.Show(WidgetWarningType.Galaxy);
    }

    private void Spawn(int firstLineIndex) {
        GalaxyController galaxy = GameObjectPool.Create(galaxyPrefab);
        // The galaxy is placed _tankSpawnShiftByZ ahead of the player's z, at the chosen lane's
        // offset on x; the next line moves it half a lane width further right.
        galaxy.transform.position = new Vector3(0, 0, GamePlay.playerCar.transform.position.z) + Vector3.forward * _tankSpawnShiftByZ + Vector3.right * Road.instance.GetLaneOffset(firstLineIndex);
        galaxy.transform.position = galaxy.transform.position + Vector3.right * Road.instance.LaneWidth / 2f;
        galaxy.transform.rotation = Quaternion.Euler(0, 180, 0);

        // Speed is the player's default speed scaled by the factor, e.g. 20 m/s times 0.5 gives
        // 10.
        galaxy.Init(firstLineIndex, GamePlay.playerCar.DeafaultSpeedInMs * _tankSpeedPercentOfPlayerSpeed, OnTankDestroy);
    }

    private void OnTankDestroy() {
        Stop();
    }

}
