// Stand-in for Unity's GeometryUtility (UnityEngine), the Camera overload: the planes of the camera's view.
namespace UnityEngine
{
    public static partial class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera) {
            return CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix);
        }
    }
}
