// Stand-in for Unity's SphereCollider (UnityEngine): overlaps as its bounding box.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Bounds WorldBounds() { return TransformBox(center, Vector3.one * radius * 2f); }
    }
}
