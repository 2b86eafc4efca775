/*
 * Shared car light settings: the flare prefab, its hidden, stop and turn colors, and the blink
 * period in seconds.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "common", menuName = "CarControllerSettings")]
public class CarControllerSettings : ScriptableObject {
	public SelsarioFlare flarePrefab = null;
	public Color32 flareColorInvisible;
	public Color32 flareColorStopLight;
	public Color32 flareColorTurnLight;
	public float flareBlinkPeriod = 0.8f;
}
