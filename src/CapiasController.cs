/*
 * Attaches a copy of the serialized target marker to this object at zero offset, and keeps the
 * player car's siren on while this component is enabled.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class CapiasController : MonoBehaviour
{
    [SerializeField]
    private TargetMarker _targetMarker;

    private void Start()
    {
        if (_targetMarker)
        {
            // The serialized reference is replaced by the new instance, so later code sees the
            // copy, not the original.
            _targetMarker = Instantiate(_targetMarker.gameObject).GetComponent<TargetMarker>();
            _targetMarker.transform.parent = transform;
            _targetMarker.transform.localPosition = Vector3.zero;
            _targetMarker.transform.localRotation = Quaternion.identity;
        }
    }

    private void OnEnable()
    {
        if (GamePlay.playerCar)
        {
            GamePlay.playerCar.siren = true;
        }
    }

    private void OnDisable()
    {
        if (GamePlay.playerCar)
        {
            GamePlay.playerCar.siren = false;
        }
    }
}
