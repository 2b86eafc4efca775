// Stand-in for Unity's AudioSource (UnityEngine): plays silently; its time runs with game time until a non-looping clip ends.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> s_Sources = new List<AudioSource>();

        private AudioClip m_Clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
        [NonSerialized] private float m_Time;
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private bool m_WasActive;

        private AudioSource() { s_Sources.Add(this); }

        // Another clip stops the source, as in the engine, and starts from its beginning.
        public AudioClip clip {
            get { return m_Clip; }
            set {
                if (!ReferenceEquals(value, m_Clip)) Stop();
                m_Clip = value;
            }
        }

        public float time { get { return m_Time; } set { m_Time = value; } }

        // Deactivation stops the source.
        public bool isPlaying {
            get {
                if (m_Playing && !isActiveAndEnabled) Stop();
                return m_Playing;
            }
        }

        // Restarts a playing source; a stopped one starts from its time. Without a clip, or on an
        // inactive object, it does not play.
        public void Play() {
            if (m_Clip == null || !isActiveAndEnabled) return;
            if (m_Playing) m_Time = 0f;
            m_Playing = true;
        }

        public void Stop() {
            m_Playing = false;
            m_Time = 0f;
        }

        // Called by the Engine once a frame: a source that became active with playOnAwake starts,
        // an inactive one stops, and the time of a playing one advances by dt * pitch.
        internal static void UpdateAll(float dt) {
            foreach (var s in s_Sources.ToArray()) {
                if (s.m_Destroyed) {
                    s_Sources.Remove(s);
                    continue;
                }
                if (s.gameObject == null || !s.gameObject.m_Live || !s.isActiveAndEnabled) {
                    s.m_Playing = false;
                    s.m_WasActive = false;
                    continue;
                }
                if (!s.m_WasActive) {
                    s.m_WasActive = true;
                    if (s.playOnAwake && !s.m_Playing && s.m_Clip != null) {
                        s.m_Time = 0f;
                        s.m_Playing = true;
                    }
                }
                if (!s.m_Playing) continue;
                if (s.m_Clip == null) {
                    s.Stop();
                    continue;
                }
                s.m_Time += dt * s.pitch;
                float length = s.m_Clip.length;
                if (s.m_Time >= length) {
                    if (s.loop && length > 0f) s.m_Time %= length;
                    else s.Stop();
                }
            }
        }
    }

    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
}
