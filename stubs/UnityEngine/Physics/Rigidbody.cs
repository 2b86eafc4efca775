// Stand-in for Unity's Rigidbody (UnityEngine): plain physics; each fixed step the body moves by
// its velocity (gravity and forces act as velocity changes), with its constraints kept.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;
        public RigidbodyConstraints constraints;
        public Vector3 centerOfMass;

        public Rigidbody() { Physics.s_Bodies.Add(this); }

        /// <summary>
        /// Read-only here, while Unity's Rigidbody.position can also be set.
        /// </summary>
        public Vector3 position {
            get { return transform.position; }
        }

        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        /// <summary>
        /// Sets the transform at once, while Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }

        /// <summary>
        /// Sets the local center to zero, while Unity recomputes it from the attached colliders.
        /// </summary>
        public void ResetCenterOfMass() { centerOfMass = Vector3.zero; }

        /// <summary>
        /// Empty here, with no inertia tensor kept, while Unity recomputes the tensor from the
        /// colliders.
        /// </summary>
        public void ResetInertiaTensor() { }

        public void AddForce(Vector3 force, ForceMode mode) {
            if (isKinematic) return;
            switch (mode) {
                case ForceMode.Force: velocity += force * Time.fixedDeltaTime / mass; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) {
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force);
        }

        // The push falls off linearly with distance and is nothing beyond the radius; the upwards
        // modifier moves the explosion point down, which lifts what it pushes.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode) {
            var center = worldCenterOfMass;
            var origin = explosionPosition - Vector3.up * upwardsModifier;
            var dir = center - origin;
            float dist = dir.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            AddForce((dist > 0f ? dir / dist : Vector3.up) * explosionForce * falloff, mode);
        }

        internal void Integrate(float dt) {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            var c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0f;
            if (IsBad(velocity)) velocity = Vector3.zero;
            if (IsBad(angularVelocity)) angularVelocity = Vector3.zero;
            transform.position += velocity * dt;
            float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f) transform.rotation = Quaternion.AngleAxis(angle, angularVelocity.normalized) * transform.rotation;
        }

        private static bool IsBad(Vector3 v) { return float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z); }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezePosition = 14,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
}
