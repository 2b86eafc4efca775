using UnityEngine;

/// <summary>
/// Burst on the player's car when it picks up a donut; each pickup starts the burst again.
/// </summary>
public class CarDonutVfx : MonoBehaviour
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
            particle.Stop(false);
            particle.Play(false);
        }
    }
}
