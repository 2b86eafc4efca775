using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main camera: follows the player's car from an offset that depends on the car's state,
/// blended over time, and adds up the shakes it is given.
/// </summary>
public class PlayerCamera : MonoBehaviour
{
    public enum State
    {
        Normal,
        Boost,
        Brakes
    }

    // Camera position relative to the car for each state: boosting drops back, braking closes in.
    [SerializeField] private Vector3 normalOffset = new Vector3(0f, 5f, -9f);
    [SerializeField] private Vector3 boostOffset = new Vector3(0f, 4.5f, -11f);
    [SerializeField] private Vector3 brakesOffset = new Vector3(0f, 5.5f, -7.5f);
    // Seconds the offset takes to follow a change of state.
    [SerializeField] private float blendTime = 0.4f;
    // The camera looks at the road this far ahead of the car.
    [SerializeField] private float lookAhead = 12f;
    // Share of the car's sideways movement the camera follows; the rest keeps the road centred.
    [SerializeField] private float followX = 0.6f;

    private readonly List<Shake> _shakes = new List<Shake>();
    private Camera _camera;
    private Vector3 _offset;
    private Vector3 _basePosition;

    public State state { get; set; }

    public Camera attachedCamera
    {
        get
        {
            if (_camera == null)
            {
                _camera = GetComponent<Camera>();
            }
            return _camera;
        }
    }

    private void Awake()
    {
        _offset = normalOffset;
        _basePosition = transform.position;
    }

    /// <summary>
    /// Picks a length, an amplitude and a number of swings in the shake's ranges; the swing fades
    /// out linearly over the length. Shakes that overlap add up.
    /// </summary>
    public void AddCameraShake(PlayerCameraShake shake)
    {
        if (shake == null)
        {
            return;
        }
        _shakes.Add(new Shake
        {
            time = Random.Range(shake.timeMin, shake.timeMax),
            amplitude = Random.Range(shake.ampMin, shake.ampMax),
            oscillations = Random.Range(shake.oscillationsMin, shake.oscillationsMax),
            // A random direction across the view.
            direction = Quaternion.Euler(0f, 0f, Random.Range(0f, 360f)) * Vector3.up
        });
    }

    /// <summary>
    /// Runs after the car has moved this frame. With no car the camera stays where it is, but still
    /// shakes.
    /// </summary>
    private void LateUpdate()
    {
        Vector3 targetOffset = normalOffset;
        if (state == State.Boost)
        {
            targetOffset = boostOffset;
        }
        else if (state == State.Brakes)
        {
            targetOffset = brakesOffset;
        }
        _offset = Vector3.Lerp(_offset, targetOffset, blendTime > 0f ? Time.deltaTime / blendTime : 1f);

        PlayerCar car = GamePlay.playerCar;
        if (car != null)
        {
            Vector3 carPosition = car.transform.position;
            Vector3 anchor = new Vector3(carPosition.x * followX, 0f, carPosition.z);
            _basePosition = anchor + _offset;
            transform.position = _basePosition;
            transform.LookAt(anchor + Vector3.forward * lookAhead);
        }

        transform.position = _basePosition + transform.rotation * UpdateShakes();
    }

    private Vector3 UpdateShakes()
    {
        Vector3 sum = Vector3.zero;
        for (int i = _shakes.Count - 1; i >= 0; i--)
        {
            Shake shake = _shakes[i];
            shake.elapsed += Time.deltaTime;
            if (shake.elapsed >= shake.time)
            {
                _shakes.RemoveAt(i);
                continue;
            }
            float t = shake.elapsed / shake.time;
            sum += shake.direction * (shake.amplitude * (1f - t) * Mathf.Sin(2f * Mathf.PI * shake.oscillations * t));
        }
        return sum;
    }

    private class Shake
    {
        public float time;
        public float amplitude;
        public float oscillations;
        public Vector3 direction;
        public float elapsed;
    }
}
