// Stand-in for Unity's Collision (UnityEngine): what OnCollisionEnter gets from the stand-in's
// physics step.
namespace UnityEngine
{
    public class Collision
    {
        internal Collider m_Collider;
        internal Vector3 m_RelativeVelocity;
        internal ContactPoint[] m_Contacts;

        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Collider.attachedRigidbody; } }
        public GameObject gameObject { get { return m_Collider.gameObject; } }

        public Transform transform {
            get {
                var rb = rigidbody;
                return rb != null ? rb.transform : m_Collider.transform;
            }
        }

        public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
        public ContactPoint[] contacts { get { return m_Contacts; } }
    }
}
