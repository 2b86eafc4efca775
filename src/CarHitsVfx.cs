using UnityEngine;

/// <summary>
/// Damage effects of the player's car: the share of its particle systems that run is the share of
/// hp lost, none at full hp and all at zero. The systems are taken in hierarchy order.
/// </summary>
public class CarHitsVfx : MonoBehaviour
{
    private ParticleSystem[] _particles;
    private int _shown;

    private void Awake()
    {
        _particles = GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem particle in _particles)
        {
            particle.Stop(false);
        }
    }

    /// <summary>
    /// E.g. with 4 systems and 1 hp left of 3, three systems run.
    /// </summary>
    public void UpdateHits(int hp, int maxHp)
    {
        float lost = maxHp > 0 ? Mathf.Clamp01((maxHp - hp) / (float)maxHp) : 0f;
        int shown = Mathf.CeilToInt(lost * _particles.Length);

        for (int i = _shown; i < shown; i++)
        {
            _particles[i].gameObject.SetActive(true);
            _particles[i].Play(false);
        }
        for (int i = shown; i < _shown; i++)
        {
            _particles[i].Stop(false);
        }
        _shown = shown;
    }
}
