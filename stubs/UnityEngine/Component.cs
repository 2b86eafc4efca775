// Stand-in for Unity's Component (UnityEngine): the part of a GameObject, with the GameObject's
// lookups forwarded.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] private GameObject m_GameObject;

        internal virtual void Attach(GameObject go) { m_GameObject = go; }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        internal override string GetName() { return m_GameObject != null ? m_GameObject.name : base.GetName(); }

        internal override void SetName(string value) {
            if (m_GameObject != null) m_GameObject.name = value;
            else base.SetName(value);
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }
}
