// Stand-in for UnityEngine.Camera: a pinhole camera at its transform (looking along +Z); keeps its settings, draws nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float? m_Aspect;

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }
        /// <summary>Normalized viewport rect on the screen (or the target texture).</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The first enabled camera tagged "MainCamera" in an active object, or null.</summary>
        public static Camera main => Live().FirstOrDefault(c => c.CompareTag("MainCamera"));
        static IEnumerable<Camera> Live() => StubEngine.FindAll(typeof(Camera), false).Cast<Camera>().Where(c => c.isActiveAndEnabled);

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                Rect r = rect;
                return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
            }
            set
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }
        /// <summary>Width over height of the pixel rect unless set.</summary>
        public float aspect
        {
            get { Rect p = pixelRect; return m_Aspect ?? (p.height > 0 ? p.width / p.height : 1f); }
            set => m_Aspect = value;
        }

        /// <summary>Nothing is drawn.</summary>
        public void Render() { }

        // Camera space: origin at the camera, +Z forward; scale of the transform is ignored.
        Vector3 ToCamera(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);
        Vector3 ToWorld(Vector3 cam) => transform.position + transform.rotation * cam;
        /// <summary>Half the view's height at distance z along the forward axis.</summary>
        float HalfHeight(float z) => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = ToCamera(position);
            float h = HalfHeight(c.z);
            if (Mathf.Abs(h) < 1e-12f) return new Vector3(0.5f, 0.5f, c.z);
            return new Vector3(0.5f + c.x / (2f * h * aspect), 0.5f + c.y / (2f * h), c.z);
        }
        /// <summary>z of the viewport point is the distance in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            return ToWorld(new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z));
        }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.width == 0 ? 0 : (position.x - p.x) / p.width, p.height == 0 ? 0 : (position.y - p.y) / p.height, position.z);
        }
        /// <summary>Pixels from the bottom left of the screen; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        /// <summary>With z = 0 a perspective camera gives its own position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        /// <summary>A ray from the near plane through the point (perspective: from the camera's position outwards).</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 onNear = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : onNear - transform.position;
            return new Ray(onNear, dir);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }
}
