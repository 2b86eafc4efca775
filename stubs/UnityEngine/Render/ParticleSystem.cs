// Stand-in for Unity's ParticleSystem (UnityEngine): keeps its play state and the particles given to it; simulates nothing.
using System;

namespace UnityEngine
{
    // As in the engine, a particle system always comes with its renderer.
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            /// <summary>
            /// This stub drops the value, whereas Unity's Particle stores the lifetime it is given.
            /// </summary>
            public float lifetime { set { } }
        }

        public float startLifetime = 5f;
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private Particle[] m_Particles = new Particle[0];

        public bool isPlaying { get { return m_Playing; } }
        public bool isStopped { get { return !m_Playing; } }
        public int particleCount { get { return m_Particles.Length; } }

        public void Play(bool withChildren = true) { SetPlaying(true, withChildren); }

        public void Stop(bool withChildren = true) { SetPlaying(false, withChildren); }

        private void SetPlaying(bool playing, bool withChildren) {
            m_Playing = playing;
            if (!withChildren) return;
            foreach (var child in GetComponentsInChildren<ParticleSystem>(true)) child.m_Playing = playing;
        }

        public int GetParticles(Particle[] particles) {
            int n = Math.Min(particles.Length, m_Particles.Length);
            Array.Copy(m_Particles, particles, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size) {
            m_Particles = new Particle[Math.Max(0, Math.Min(size, particles.Length))];
            Array.Copy(particles, m_Particles, m_Particles.Length);
        }
    }
}
