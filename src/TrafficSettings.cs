/*
 * Asset of tuning ranges for traffic cars, read by Traffic. It holds speeds in km/h, the band of
 * distances ahead of the player where lane-change decisions happen, and the minimum and maximum
 * times before and during a maneuver.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "common", menuName = "TrafficSettings")]
public class TrafficSettings : ScriptableObject {
    public float minSpeed = 5;
    public float maxSpeed = 10;
    public float distanceManeuverDecisionBegin = 50;
    public float distanceManeuverDecisionEnd = 20;

    public float timeBeforeManeuverMin = 0.5f;
    public float timeBeforeManeuverMax = 2.5f;

    public float timeForManeuverMin = 0.2f;
    public float timeForManeuverMax = 0.4f;

}
