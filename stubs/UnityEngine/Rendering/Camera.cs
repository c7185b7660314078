// Stand-in for UnityEngine.Camera (Unity engine): holds its settings and computes its matrices and screen/world
// conversions from the transform, field of view and Screen size; Render draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public enum MonoOrStereoscopicEye { Left = 0, Right = 1, Mono = 2 }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public RenderTexture targetTexture { get; set; }
        public int targetDisplay { get; set; }
        public bool allowHDR { get; set; } = true;
        public bool allowMSAA { get; set; } = true;
        public bool useOcclusionCulling { get; set; } = true;
        public float stereoSeparation { get; set; } = 0.022f;
        public float stereoConvergence { get; set; } = 10f;
        public StereoTargetEyeMask stereoTargetEye { get; set; } = StereoTargetEyeMask.Both;
        /// <summary>
        /// Always false and, at 162, always Mono in this stub, whereas Unity reports true and the
        /// eye being drawn while stereo rendering is active.
        /// </summary>
        public bool stereoEnabled => false;
        public MonoOrStereoscopicEye stereoActiveEye => MonoOrStereoscopicEye.Mono;
        public float[] layerCullDistances { get; set; } = new float[32];

        [NonSerialized] internal int renderCount;

        /// <summary>
        /// Always null in this stub, whereas Unity gives the camera being rendered while its render
        /// callbacks run.
        /// </summary>
        public static Camera current => null;

        public static Camera main
        {
            get
            {
                foreach (var c in Object.FindObjectsOfType<Camera>())
                    if (c != null && c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                var l = new List<Camera>();
                foreach (var c in Object.FindObjectsOfType<Camera>()) if (c != null && c.enabled) l.Add(c);
                return l.ToArray();
            }
        }
        public static int allCamerasCount => allCameras.Length;

        int TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        int TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;

        public Rect pixelRect
        {
            get
            {
                Rect r = rect;
                float x0 = Mathf.Clamp01(r.x), y0 = Mathf.Clamp01(r.y);
                float x1 = Mathf.Clamp01(r.x + r.width), y1 = Mathf.Clamp01(r.y + r.height);
                int w = Math.Max(1, TargetWidth), h = Math.Max(1, TargetHeight);
                return new Rect(x0 * w, y0 * h, Math.Max(1f, (x1 - x0) * w), Math.Max(1f, (y1 - y0) * h));
            }
        }
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;

        float? m_Aspect;
        public float aspect { get => m_Aspect ?? pixelRect.width / pixelRect.height; set => m_Aspect = value; }
        public void ResetAspect() => m_Aspect = null;

        bool m_CustomProjection;
        Matrix4x4 m_Projection;
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_CustomProjection) return m_Projection;
                var a = new float[4, 4];
                float n = nearClipPlane, f = farClipPlane;
                if (orthographic)
                {
                    a[0, 0] = 1f / (orthographicSize * aspect); a[1, 1] = 1f / orthographicSize;
                    a[2, 2] = -2f / (f - n); a[2, 3] = -(f + n) / (f - n); a[3, 3] = 1f;
                }
                else
                {
                    float t = 1f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
                    a[0, 0] = t / aspect; a[1, 1] = t;
                    a[2, 2] = (f + n) / (n - f); a[2, 3] = 2f * f * n / (n - f); a[3, 2] = -1f;
                }
                return RenderMath.FromArray(a);
            }
            set { m_Projection = value; m_CustomProjection = true; }
        }
        public void ResetProjectionMatrix() => m_CustomProjection = false;

        bool m_CustomView;
        Matrix4x4 m_View;
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                if (m_CustomView) return m_View;
                Transform tr = transform;
                Vector3 p = tr.position, r = tr.right, u = tr.up, fw = tr.forward;
                var a = new float[4, 4] {
                    { r.x, r.y, r.z, -Vector3.Dot(r, p) },
                    { u.x, u.y, u.z, -Vector3.Dot(u, p) },
                    { -fw.x, -fw.y, -fw.z, Vector3.Dot(fw, p) },
                    { 0f, 0f, 0f, 1f } };
                return RenderMath.FromArray(a);
            }
            set { m_View = value; m_CustomView = true; }
        }
        public void ResetWorldToCameraMatrix() => m_CustomView = false;
        public Matrix4x4 cameraToWorldMatrix => RenderMath.FromArray(RenderMath.Inverse(RenderMath.ToArray(worldToCameraMatrix)));

        public Matrix4x4 CalculateObliqueMatrix(Vector4 clipPlane)
        {
            var p = RenderMath.ToArray(projectionMatrix);
            var q = RenderMath.Mul(RenderMath.Inverse(p), new[] { Sgn(clipPlane.x), Sgn(clipPlane.y), 1f, 1f });
            float dot = clipPlane.x * q[0] + clipPlane.y * q[1] + clipPlane.z * q[2] + clipPlane.w * q[3];
            float s = 2f / dot;
            p[2, 0] = clipPlane.x * s - p[3, 0];
            p[2, 1] = clipPlane.y * s - p[3, 1];
            p[2, 2] = clipPlane.z * s - p[3, 2];
            p[2, 3] = clipPlane.w * s - p[3, 3];
            return RenderMath.FromArray(p);
        }

        static float Sgn(float a) => a > 0f ? 1f : a < 0f ? -1f : 0f;

        /// <summary>
        /// No image is produced; the only effect is raising renderCount, which Unity's Render has
        /// no counterpart for.
        /// </summary>
        public void Render() => renderCount++;
        /// <summary>
        /// Always true and nothing is rendered, whereas Unity renders the faces chosen by faceMask
        /// into the cubemap and returns false when rendering fails.
        /// </summary>
        public bool RenderToCubemap(RenderTexture cubemap, int faceMask = 63) => true;
        public bool RenderToCubemap(Cubemap cubemap, int faceMask = 63) => true;

        // Camera-space helpers: x right, y up, z forward (distance along the view direction).
        float TanHalf => Mathf.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);

        Vector3 ViewportToLocal(float vx, float vy, float z)
        {
            float nx = vx * 2f - 1f, ny = vy * 2f - 1f;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
            return new Vector3(nx * TanHalf * aspect * z, ny * TanHalf * z, z);
        }

        Vector3 LocalToWorld(Vector3 l)
        {
            Transform tr = transform;
            return tr.position + tr.right * l.x + tr.up * l.y + tr.forward * l.z;
        }

        Vector3 WorldToLocal(Vector3 w)
        {
            Transform tr = transform;
            Vector3 d = w - tr.position;
            return new Vector3(Vector3.Dot(tr.right, d), Vector3.Dot(tr.up, d), Vector3.Dot(tr.forward, d));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = WorldToLocal(position);
            float nx, ny;
            if (orthographic) { nx = l.x / (orthographicSize * aspect); ny = l.y / orthographicSize; }
            else { nx = l.x / (l.z * TanHalf * aspect); ny = l.y / (l.z * TanHalf); }
            return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, l.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return ViewportToScreenPoint(v);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) => LocalToWorld(ViewportToLocal(position.x, position.y, position.z));

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = LocalToWorld(ViewportToLocal(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : (origin - transform.position).normalized;
            return new Ray(origin, dir);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }
}
