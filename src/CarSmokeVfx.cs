using UnityEngine;

/// <summary>
/// Exhaust smoke of the player's car: its particle systems run while the car drives and stop when
/// it is wrecked.
/// </summary>
public class CarSmokeVfx : MonoBehaviour
{
    private ParticleSystem[] _particles;

    private void Awake()
    {
        _particles = GetComponentsInChildren<ParticleSystem>(true);
    }

    public void Play()
    {
        foreach (ParticleSystem particle in _particles)
        {
            particle.Play(false);
        }
    }

    public void Stop()
    {
        foreach (ParticleSystem particle in _particles)
        {
            particle.Stop(false);
        }
    }
}
