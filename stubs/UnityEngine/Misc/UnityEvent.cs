// Stand-in for Unity's UnityEvent<T0> (UnityEngine.Events): keeps the listeners added in code and
// calls them in order on Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEvent<T0>
    {
        [NonSerialized] private List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }

        public void Invoke(T0 arg0) {
            foreach (var call in m_Listeners.ToArray()) call(arg0);
        }
    }
}
