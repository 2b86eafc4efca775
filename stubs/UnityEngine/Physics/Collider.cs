// Stand-in for Unity's Collider (UnityEngine): a box in world space for the stand-in's plain
// overlap tests.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Collider() { Physics.s_Colliders.Add(this); }

        public Rigidbody attachedRigidbody {
            get {
                for (var t = transform; t != null; t = t.parent) {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        // The world box of a local box, through the transform.
        internal Bounds TransformBox(Vector3 center, Vector3 size) {
            var m = transform.localToWorldMatrix;
            var b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
            var e = size * 0.5f;
            for (int i = 0; i < 8; i++) {
                var corner = center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                b.Encapsulate(m.MultiplyPoint3x4(corner));
            }
            return b;
        }
    }
}
