// Stand-in for Unity's BoxCollider (UnityEngine).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds WorldBounds() { return TransformBox(center, size); }
    }
}
