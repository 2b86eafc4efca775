// Stand-in for Unity's Transform (UnityEngine): the hierarchy and local/world position, rotation
// and scale, with real math.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();
        [NonSerialized] private Vector3 m_LocalPosition = Vector3.zero;
        [NonSerialized] private Quaternion m_LocalRotation = Quaternion.identity;
        [NonSerialized] private Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Transform parent {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root {
            get {
                var t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount { get { return m_Children.Count; } }

        // As in the engine, a transform counts as a child of itself.
        public bool IsChildOf(Transform p) {
            for (var t = this; t != null; t = t.m_Parent) if (t == p) return true;
            return false;
        }

        public Matrix4x4 localToWorldMatrix {
            get {
                var local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 position {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }

        public Quaternion rotation {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 lossyScale {
            get {
                var s = m_LocalScale;
                // This stub multiplies the scales axis by axis and ignores rotations, so it
                // differs from Unity's when a rotated child sits under a non-uniformly scaled
                // parent.
                return m_Parent == null ? s : Vector3.Scale(m_Parent.lossyScale, s);
            }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays) {
            // This stub has no check that stops a transform becoming a child of itself or of its
            // own descendant, which Unity does not allow.
            if (p == m_Parent) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            if (worldPositionStays) {
                position = pos;
                rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(ps.x != 0 ? scale.x / ps.x : scale.x, ps.y != 0 ? scale.y / ps.y : scale.y, ps.z != 0 ? scale.z / ps.z : scale.z);
            }
            Engine.OnParentChanged(gameObject, wasActive);
        }

        internal void RemoveFromParentForDestroy() {
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = null;
        }

        /// <summary>
        /// This stub throws ArgumentOutOfRangeException for an index out of range, whereas Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) { return m_Children[index]; }

        public Transform Find(string n) {
            var t = this;
            foreach (var part in n.Split('/')) {
                Transform next = null;
                foreach (var c in t.m_Children) {
                    if (c.name == part) { next = c; break; }
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string n) { return Find(n); }

        /// <summary>
        /// This stub iterates a copy, so reparenting children inside a foreach still visits each
        /// one, whereas Unity's enumerator reads the live list by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

        public void Rotate(Vector3 eulers, Space relativeTo) {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }

        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

        public void Rotate(Vector3 axis, float angle, Space relativeTo) {
            var q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
        public Vector3 TransformVector(Vector3 v) { return localToWorldMatrix.MultiplyVector(v); }
    }

    public enum Space { World = 0, Self = 1 }
}
