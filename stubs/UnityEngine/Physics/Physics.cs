// Stand-in for Unity's Physics (UnityEngine): the plain physics step run by the stand-in's Engine
// each fixed update. Bodies move by their velocity; colliders overlap as world boxes; each new
// overlap sends OnTriggerEnter (if either is a trigger) or OnCollisionEnter, as the engine does,
// to pairs where at least one has a Rigidbody.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        private static HashSet<long> s_Touching = new HashSet<long>();
        internal static List<Collider> s_Colliders = new List<Collider>();
        internal static List<Rigidbody> s_Bodies = new List<Rigidbody>();

        internal static void ResetState() {
            s_Touching = new HashSet<long>();
            s_Colliders = new List<Collider>();
            s_Bodies = new List<Rigidbody>();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        private static bool IsLive(Component c) { return !c.m_Destroyed && c.gameObject != null && c.gameObject.m_Live && c.gameObject.activeInHierarchy; }

        private static List<Collider> ActiveColliders() {
            s_Colliders.RemoveAll(c => c.m_Destroyed);
            return s_Colliders.FindAll(c => c.enabled && IsLive(c));
        }

        internal static void Step(float dt) {
            s_Bodies.RemoveAll(b => b.m_Destroyed);
            foreach (var rb in s_Bodies.ToArray()) {
                if (IsLive(rb)) rb.Integrate(dt);
            }
            var colliders = ActiveColliders();
            var bodies = new Rigidbody[colliders.Count];
            var boxes = new Bounds[colliders.Count];
            for (int i = 0; i < colliders.Count; i++) {
                bodies[i] = colliders[i].attachedRigidbody;
                boxes[i] = colliders[i].WorldBounds();
            }
            RestOnGround(colliders, bodies, boxes);
            var touching = new HashSet<long>();
            for (int i = 0; i < colliders.Count; i++) {
                if (bodies[i] == null) continue;
                for (int j = 0; j < colliders.Count; j++) {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (i == j || (bodies[j] != null && j < i)) continue;
                    if (bodies[i] != null && bodies[i] == bodies[j]) continue;
                    if (!bodies[i].detectCollisionsOrNull() || !bodies[j].detectCollisionsOrNull()) continue;
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    long key = a.m_InstanceId < b.m_InstanceId ? ((long)a.m_InstanceId << 32) | (uint)b.m_InstanceId : ((long)b.m_InstanceId << 32) | (uint)a.m_InstanceId;
                    touching.Add(key);
                    // Only entering is reported, while Unity also sends OnCollisionStay,
                    // OnCollisionExit, OnTriggerStay and OnTriggerExit. A pair that stays in
                    // contact gets nothing more, and a pair that parts just drops out of the set,
                    // so it gets Enter again when it next overlaps.
                    if (s_Touching.Contains(key)) continue;
                    if (a.isTrigger || b.isTrigger) {
                        Send(a, bodies[i], "OnTriggerEnter", b);
                        Send(b, bodies[j], "OnTriggerEnter", a);
                    } else if ((bodies[i] != null && !bodies[i].isKinematic) || (bodies[j] != null && !bodies[j].isKinematic)) {
                        Send(a, bodies[i], "OnCollisionEnter", MakeCollision(a, bodies[i], boxes[i], b, bodies[j], boxes[j]));
                        Send(b, bodies[j], "OnCollisionEnter", MakeCollision(b, bodies[j], boxes[j], a, bodies[i], boxes[i]));
                    }
                }
            }
            s_Touching = touching;
        }

        // The one contact response here: a moving body that sinks into a collider with no body
        // of its own (the ground) from above is lifted onto it and stops falling.
        private static void RestOnGround(List<Collider> colliders, Rigidbody[] bodies, Bounds[] boxes) {
            for (int i = 0; i < colliders.Count; i++) {
                var body = bodies[i];
                if (body == null || body.isKinematic || colliders[i].isTrigger) continue;
                for (int j = 0; j < colliders.Count; j++) {
                    if (bodies[j] != null || colliders[j].isTrigger || !boxes[i].Intersects(boxes[j])) continue;
                    float lift = boxes[j].max.y - boxes[i].min.y;
                    var overlap = Vector3.Min(boxes[i].max, boxes[j].max) - Vector3.Max(boxes[i].min, boxes[j].min);
                    if (lift <= 0f || boxes[i].center.y < boxes[j].max.y || lift > overlap.x || lift > overlap.z) continue;
                    body.transform.position += Vector3.up * lift;
                    if (body.velocity.y < 0f) body.velocity = new Vector3(body.velocity.x, 0f, body.velocity.z);
                    for (int k = 0; k < colliders.Count; k++) {
                        if (bodies[k] == body) boxes[k] = colliders[k].WorldBounds();
                    }
                }
            }
        }

        private static bool detectCollisionsOrNull(this Rigidbody rb) { return rb == null || rb.detectCollisions; }

        private static void Send(Collider to, Rigidbody body, string message, object arg) {
            if (to.m_Destroyed || !to.gameObject.activeInHierarchy) return;
            Messages.SendToObject(to.gameObject, message, arg);
            if (body != null && body.gameObject != to.gameObject && body.gameObject.activeInHierarchy) {
                Messages.SendToObject(body.gameObject, message, arg);
            }
        }

        // The contact is the middle of the overlap box; its normal points from the other collider
        // to this one along the axis of least penetration.
        private static Collision MakeCollision(Collider self, Rigidbody selfBody, Bounds selfBox, Collider other, Rigidbody otherBody, Bounds otherBox) {
            var min = Vector3.Max(selfBox.min, otherBox.min);
            var max = Vector3.Min(selfBox.max, otherBox.max);
            var size = max - min;
            var delta = selfBox.center - otherBox.center;
            Vector3 normal;
            if (size.x <= size.y && size.x <= size.z) normal = new Vector3(delta.x >= 0f ? 1f : -1f, 0f, 0f);
            else if (size.y <= size.z) normal = new Vector3(0f, delta.y >= 0f ? 1f : -1f, 0f);
            else normal = new Vector3(0f, 0f, delta.z >= 0f ? 1f : -1f);
            var selfVelocity = selfBody != null ? selfBody.velocity : Vector3.zero;
            var otherVelocity = otherBody != null ? otherBody.velocity : Vector3.zero;
            return new Collision {
                m_Collider = other,
                m_RelativeVelocity = selfVelocity - otherVelocity,
                m_Contacts = new[] { new ContactPoint { m_Point = (min + max) * 0.5f, m_Normal = normal, m_ThisCollider = self } }
            };
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, -1); }

        /// <summary>
        /// Each collider counts as its axis-aligned world box, so a rotated or round collider can
        /// be found where Unity's test against the exact shape would miss it.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) {
            var found = new List<Collider>();
            foreach (var c in ActiveColliders()) {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if ((c.WorldBounds().ClosestPoint(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }
    }
}
