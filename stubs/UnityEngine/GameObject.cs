// Stand-in for Unity's GameObject (UnityEngine): components, activation, tag and layer, Find and
// messages; the lifecycle messages are sent by the stand-in's Engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        // Only live objects get messages: prefabs and objects still being built or cloned do not.
        [NonSerialized] internal bool m_Live;
        [NonSerialized] internal bool m_IsPrefab;
        private Transform m_Transform;

        /// <summary>
        /// Tag here is a plain field, so any string is accepted and CompareTag only compares
        /// strings; in Unity, setting a tag that is not defined throws, and CompareTag with such a
        /// tag logs an error.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept in this stub; Unity's layer setter accepts only 0 to 31 and logs an
        /// error for other values.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.Attach(this);
            m_Components.Add(m_Transform);
            Engine.OnCreate(this);
        }

        public GameObject(string name, params Type[] components) : this(name) {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool live) {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.Attach(this);
            m_Components.Add(m_Transform);
            Engine.OnCreate(this, live);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool isStatic { get; set; }

        public bool activeInHierarchy {
            get {
                if (!m_ActiveSelf || m_Destroyed) return false;
                var p = m_Transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value) {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (m_Live && was != now) {
                if (now) Engine.ActivateTree(this);
                else Engine.DeactivateTree(this);
            }
        }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 }) {
                    if (r != null && GetComponent(r) == null) AddComponent(r);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            m_Components.Add(c);
            if (m_Live) Engine.OnComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type) {
            foreach (var c in m_Components) {
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>() {
            var list = new List<T>();
            Collect(typeof(T), false, true, list);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component GetComponentInChildren(Type type, bool includeInactive) {
            var list = new List<Component>();
            Collect(type, true, includeInactive, list);
            return list.Count > 0 ? list[0] : null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            var list = new List<T>();
            Collect(typeof(T), true, includeInactive, list);
            return list.ToArray();
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public Component GetComponentInParent(Type type) {
            for (var t = m_Transform; t != null; t = t.parent) {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        // Depth first, this object first; inactive children are skipped unless includeInactive.
        internal void Collect<T>(Type type, bool children, bool includeInactive, List<T> into) {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in m_Components) {
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) into.Add((T)(object)c);
            }
            if (!children) return;
            foreach (var child in m_Transform.m_Children.ToArray()) {
                child.gameObject.Collect(type, true, includeInactive, into);
            }
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            bool received = Messages.SendToObject(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver) {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
            var all = new List<GameObject>();
            CollectTree(this, all);
            bool received = false;
            foreach (var go in all) {
                if (go.activeInHierarchy) received |= Messages.SendToObject(go, methodName, parameter);
            }
            if (!received && options == SendMessageOptions.RequireReceiver) {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        internal static void CollectTree(GameObject root, List<GameObject> into) {
            into.Add(root);
            foreach (var child in root.m_Transform.m_Children.ToArray()) CollectTree(child.gameObject, into);
        }

        public static GameObject Find(string name) {
            foreach (var go in Engine.LiveObjects()) {
                if (!go.activeInHierarchy) continue;
                if (name.Contains("/")) {
                    var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                    if (go.transform.parent == null && go.name == parts[0]) {
                        var found = go.transform.Find(parts[1]);
                        if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                    }
                } else if (go.name == name) {
                    return go;
                }
            }
            return null;
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
