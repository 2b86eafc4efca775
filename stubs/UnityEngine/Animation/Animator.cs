// Stand-in for Unity's Animator (UnityEngine): keeps its parameters (bool, int, float, trigger).
// Every state counts as finished at once (normalizedTime 1, not in transition) unless its
// controller, given by the host, lists states: then a changed parameter enters the first listed
// state whose condition it meets, the state runs for its length (scaled or unscaled time), and at
// its end sends its animation event to the object and moves on to its next state. With
// applyRootMotion, a state's motion moves the object as the clip's root motion would.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Experimental.Director.DirectorPlayer
    {
        private static readonly List<Animator> s_All = new List<Animator>();
        private static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public AnimatorUpdateMode updateMode;
        public bool applyRootMotion;

        [NonSerialized] private Dictionary<string, object> m_Values = new Dictionary<string, object>();
        [NonSerialized] private HashSet<string> m_Triggers = new HashSet<string>();
        [NonSerialized] private List<string> m_Changed = new List<string>();
        [NonSerialized] private AnimatorStateSpec m_State;
        [NonSerialized] private float m_StateTime;
        [NonSerialized] private bool m_EndSent;

        public Animator() { s_All.Add(this); }

        public static int StringToHash(string name) {
            int hash = (int)Crc32(Encoding.UTF8.GetBytes(name));
            s_Names[hash] = name;
            return hash;
        }

        private static string NameOf(int id) {
            string n;
            return s_Names.TryGetValue(id, out n) ? n : id.ToString();
        }

        private static uint Crc32(byte[] data) {
            uint crc = 0xFFFFFFFF;
            foreach (var b in data) {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
        }

        private List<AnimatorStateSpec> States {
            get { return runtimeAnimatorController != null ? runtimeAnimatorController.states : null; }
        }

        public AnimatorControllerParameter[] parameters {
            get {
                var list = new List<AnimatorControllerParameter>();
                var seen = new HashSet<string>();
                if (runtimeAnimatorController != null) {
                    foreach (var p in runtimeAnimatorController.parameters) {
                        if (seen.Add(p.name)) list.Add(p);
                    }
                }
                // Values set by name but not declared by the controller are listed too, typed by
                // their stored value; Unity ignores such sets with a warning.
                foreach (var pair in m_Values) {
                    if (!seen.Add(pair.Key)) continue;
                    var type = pair.Value is bool ? AnimatorControllerParameterType.Bool : pair.Value is int ? AnimatorControllerParameterType.Int : AnimatorControllerParameterType.Float;
                    list.Add(new AnimatorControllerParameter { name = pair.Key, type = type });
                }
                foreach (var t in m_Triggers) {
                    if (seen.Add(t)) list.Add(new AnimatorControllerParameter { name = t, type = AnimatorControllerParameterType.Trigger });
                }
                return list.ToArray();
            }
        }

        private void Set(string name, object value) {
            object old;
            if (m_Values.TryGetValue(name, out old) && Equals(old, value)) return;
            m_Values[name] = value;
            m_Changed.Add(name);
        }

        private T Get<T>(string name) {
            object v;
            return m_Values.TryGetValue(name, out v) && v is T ? (T)v : default(T);
        }

        public void SetBool(string name, bool value) { Set(name, value); }
        /// <summary>
        /// An id maps back to a name only if StringToHash made it in this run; any other id becomes
        /// a parameter named by its digits, unlike Unity, which matches ids to the controller's
        /// hashes.
        /// </summary>
        public void SetBool(int id, bool value) { Set(NameOf(id), value); }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetInteger(string name, int value) { Set(name, value); }
        public int GetInteger(string name) { return Get<int>(name); }
        public void SetFloat(string name, float value) { Set(name, value); }

        public void SetTrigger(string name) {
            m_Triggers.Add(name);
            m_Changed.Add(name);
        }

        public void SetTrigger(int id) { SetTrigger(NameOf(id)); }
        public void ResetTrigger(string name) { m_Triggers.Remove(name); }
        public void ResetTrigger(int id) { ResetTrigger(NameOf(id)); }

        /// <summary>
        /// Always false for any layer, since the stub switches states at once; Unity reports true
        /// while a layer blends from one state to the next.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            // layerIndex is ignored; with no state entered, normalized time reads 1, so callers
            // waiting for a state to end go on at once.
            if (m_State == null) return new AnimatorStateInfo(null, 1f);
            float len = m_State.length;
            return new AnimatorStateInfo(m_State.name, len > 0f ? m_StateTime / len : 1f);
        }

        // Back to the first listed state with the parameters cleared.
        public void Rebind() {
            m_Values.Clear();
            m_Triggers.Clear();
            m_Changed.Clear();
            EnterState(States != null && States.Count > 0 ? States[0] : null);
        }

        public void Update(float deltaTime) { Tick(deltaTime); }

        internal static void UpdateAll(float deltaTime) {
            s_All.RemoveAll(a => a.m_Destroyed);
            foreach (var a in s_All.ToArray()) {
                if (a.gameObject == null || !a.gameObject.m_Live || !a.enabled || !a.gameObject.activeInHierarchy) continue;
                if (a.GetTimeUpdateMode() == Experimental.Director.DirectorUpdateMode.Manual) continue;
                a.Tick(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : deltaTime);
            }
        }

        private void Tick(float dt) {
            var states = States;
            if (states == null || states.Count == 0) {
                m_Changed.Clear();
                return;
            }
            if (m_State == null) EnterState(states[0]);
            foreach (var name in m_Changed.ToArray()) {
                foreach (var s in states) {
                    if (s == m_State || s.parameter != name || !Meets(s)) continue;
                    if (s.value == null) m_Triggers.Remove(name);
                    EnterState(s);
                    break;
                }
            }
            m_Changed.Clear();
            float before = m_StateTime;
            m_StateTime += dt * speed;
            if (applyRootMotion && m_State != null && m_State.length > 0f) {
                float moved = Mathf.Min(m_StateTime, m_State.length) - Mathf.Min(before, m_State.length);
                transform.position += transform.rotation * (m_State.motion * (moved / m_State.length));
            }
            // A state that ends sends its event and may move on; the loop ends on a state that has
            // not ended or has no next state.
            for (int guard = 0; guard < 16 && m_State != null && !m_EndSent && m_StateTime >= m_State.length; guard++) {
                m_EndSent = true;
                float rest = float.IsInfinity(m_StateTime) || m_StateTime > 1e30f ? m_StateTime : m_StateTime - m_State.length;
                if (!string.IsNullOrEmpty(m_State.eventMessage)) {
                    gameObject.SendMessage(m_State.eventMessage, m_State.eventArgument, SendMessageOptions.DontRequireReceiver);
                }
                if (string.IsNullOrEmpty(m_State.next)) break;
                var next = states.Find(s => s.name == m_State.next);
                if (next == null) break;
                EnterState(next);
                m_StateTime = rest;
            }
            // Normalized time therefore stops at 1 when a state ends, where Unity's keeps growing
            // past 1 as a looping state repeats.
            if (m_State != null && m_StateTime > m_State.length) m_StateTime = m_State.length;
        }

        private bool Meets(AnimatorStateSpec s) {
            if (s.value == null) return m_Triggers.Contains(s.parameter);
            object v;
            return m_Values.TryGetValue(s.parameter, out v) && Equals(v, s.value);
        }

        private void EnterState(AnimatorStateSpec s) {
            m_State = s;
            m_StateTime = 0f;
            m_EndSent = false;
        }
    }

    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
}
