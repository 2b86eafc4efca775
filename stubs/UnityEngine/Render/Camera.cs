// Stand-in for Unity's Camera (UnityEngine): keeps its settings and does the real projection math; Render draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);

        public static CameraCallback onPreCull;

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;
        private bool m_CustomProjection;
        private Matrix4x4 m_Projection;

        // The first enabled camera on an active object tagged "MainCamera".
        private static List<Camera> s_All = new List<Camera>();

        public Camera() { s_All.Add(this); }

        // Each frame every active camera is about to draw, so its pre-cull callback runs.
        internal static void PreCullAll() {
            foreach (var cam in s_All.ToArray()) {
                var go = cam.gameObject;
                if (!cam.m_Destroyed && cam.enabled && go != null && go.m_Live && go.activeInHierarchy && onPreCull != null) onPreCull(cam);
            }
        }

        public static Camera main {
            get {
                s_All.RemoveAll(c => c.m_Destroyed);
                foreach (var cam in s_All) {
                    var go = cam.gameObject;
                    if (cam.enabled && go != null && go.m_Live && go.activeInHierarchy && go.CompareTag("MainCamera")) return cam;
                }
                return null;
            }
        }

        /// <summary>
        /// No viewport rect is kept here, so the pixel size is always that of the whole render
        /// texture or screen, whereas Unity narrows it by the camera's rect.
        /// </summary>
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        /// <summary>
        /// This stub always derives the aspect from the target size and offers no setter, whereas
        /// Unity also accepts an assigned aspect and keeps it until ResetAspect.
        /// </summary>
        public float aspect { get { return pixelHeight == 0 ? 1f : pixelWidth / (float)pixelHeight; } }

        public Matrix4x4 projectionMatrix {
            get {
                if (m_CustomProjection) return m_Projection;
                if (orthographic) {
                    float h = orthographicSize, w = h * aspect;
                    return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
                }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set {
                m_Projection = value;
                m_CustomProjection = true;
            }
        }

        public void ResetProjectionMatrix() { m_CustomProjection = false; }

        // Camera space looks down -Z; the transform's scale plays no part.
        public Matrix4x4 worldToCameraMatrix {
            get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
        }

        // z is the distance from the camera along its view, in world units.
        public Vector3 WorldToViewportPoint(Vector3 position) {
            var view = worldToCameraMatrix.MultiplyPoint3x4(position);
            var ndc = projectionMatrix.MultiplyPoint(view);
            return new Vector3(ndc.x * 0.5f + 0.5f, ndc.y * 0.5f + 0.5f, -view.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) {
            var inv = projectionMatrix.inverse;
            float x = position.x * 2f - 1f, y = position.y * 2f - 1f;
            var near = inv.MultiplyPoint(new Vector3(x, y, -1f));
            var far = inv.MultiplyPoint(new Vector3(x, y, 1f));
            float t = far.z == near.z ? 0f : (-position.z - near.z) / (far.z - near.z);
            var view = near + (far - near) * t;
            return worldToCameraMatrix.inverse.MultiplyPoint3x4(view);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        // Tells the onPreCull listeners, then draws nothing.
        public void Render() {
            if (onPreCull != null) onPreCull(this);
        }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
}
