// Stand-in for Unity's Behaviour (UnityEngine): a component that can be enabled; the change sends
// OnEnable/OnDisable through the stand-in's Engine.
using System;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true;

        public bool enabled {
            get { return m_Enabled; }
            set {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.OnEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }
}
