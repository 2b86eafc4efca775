/*
 * Holds the UFO's particle system and magnet point, which UFOController.Awake reads after
 * reparenting this object.
 */
using UnityEngine;

public class UfoAdditionalController : MonoBehaviour {

	[SerializeField]
    public ParticleSystem ParticleSystem;
    [SerializeField]
    public Transform TrafficMagnetTransform;
}
