// Stand-in for Unity's Object (UnityEngine): names, ids, fake null for destroyed objects,
// Instantiate, Destroy and the Find calls, run by the stand-in's Engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextId = 1;

        [NonSerialized] internal int m_InstanceId = s_NextId++;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] private string m_Name = "";

        public string name {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name; }

        internal virtual void SetName(string value) { m_Name = value; }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_InstanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_Destroyed); }

        public override int GetHashCode() { return m_InstanceId; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b) {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t) {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        /// <summary>
        /// allowDestroyingAssets is ignored here, while Unity refuses to destroy an asset unless it
        /// is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) {
            if (IsNull(obj)) return;
            Engine.DestroyNow(obj);
        }

        /// <summary>
        /// Does nothing here, while Unity marks the object to survive scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) {
            foreach (var o in Engine.FindObjects(type)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            var list = new List<T>();
            foreach (var o in Engine.FindObjects(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }

    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
}
