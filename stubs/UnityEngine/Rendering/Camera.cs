// Stand-in for UnityEngine: Camera (projection math from its transform, fov and aspect), Light, RenderSettings, QualitySettings.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3, Rectangle = 3, Disc = 4 }
    public enum LightShadows { None, Hard, Soft }
    public enum LightRenderMode { Auto, ForcePixel, ForceVertex }
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);
        public static CameraCallback onPreCull, onPreRender, onPostRender;
        static Camera() => EngineLoop.AddReset(() => { onPreCull = onPreRender = onPostRender = null; current = null; });

        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
        public bool orthographic, useOcclusionCulling = true, allowHDR = true;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public DepthTextureMode depthTextureMode;
        float fixedAspect = -1f;
        Matrix4x4? customProjection, customView;
        readonly List<(CameraEvent evt, CommandBuffer cb)> buffers = new List<(CameraEvent, CommandBuffer)>();

        public static Camera current { get; private set; }
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray();
        public static int allCamerasCount => allCameras.Length;

        public float aspect { get => fixedAspect > 0f ? fixedAspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; set => fixedAspect = value; }
        public void ResetAspect() => fixedAspect = -1f;
        int TargetW => targetTexture != null ? targetTexture.width : Screen.width;
        int TargetH => targetTexture != null ? targetTexture.height : Screen.height;
        public Rect pixelRect { get => new Rect(rect.x * TargetW, rect.y * TargetH, rect.width * TargetW, rect.height * TargetH); set => rect = new Rect(value.x / TargetW, value.y / TargetH, value.width / TargetW, value.height / TargetH); }
        public int pixelWidth => (int)Math.Round(pixelRect.width);
        public int pixelHeight => (int)Math.Round(pixelRect.height);

        // OpenGL-style clip space, as Unity reports it.
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (customProjection.HasValue) return customProjection.Value;
                float n = nearClipPlane, f = farClipPlane, d = f - n;
                var m = new Matrix4x4 { m22 = -(f + n) / d };
                if (orthographic) { m.m00 = 1f / (orthographicSize * aspect); m.m11 = 1f / orthographicSize; m.m22 = -2f / d; m.m23 = -(f + n) / d; m.m33 = 1f; }
                else { float c = 1f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); m.m00 = c / aspect; m.m11 = c; m.m23 = -2f * f * n / d; m.m32 = -1f; }
                return m;
            }
            set => customProjection = value;
        }
        public void ResetProjectionMatrix() => customProjection = null;
        // Camera space looks down -Z, as in Unity.
        public Matrix4x4 worldToCameraMatrix
        {
            get => customView ?? Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            set => customView = value;
        }
        public void ResetWorldToCameraMatrix() => customView = null;
        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;

        // Viewport x/y in 0..1 across the view, z = distance in front of the camera.
        float HalfH(float z) => orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        /// <summary>
        /// This maps through the transform, fieldOfView and orthographicSize, ignoring any
        /// projectionMatrix or worldToCameraMatrix set above. Unity projects through those
        /// matrices, so custom ones give other results there.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfH(l.z), hw = hh * aspect;
            return new Vector3(0.5f + 0.5f * l.x / hw, 0.5f + 0.5f * l.y / hh, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfH(position.z), hw = hh * aspect;
            return transform.position + transform.rotation * new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Vector3 ViewportToScreenPoint(Vector3 p) { var r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { var r = pixelRect; return new Vector3(r.width > 0 ? (p.x - r.x) / r.width : 0f, r.height > 0 ? (p.y - r.y) / r.height : 0f, p.z); }
        public Ray ViewportPointToRay(Vector3 position)
        {
            var o = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(o, orthographic ? transform.forward : o - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
        internal bool Sees(Vector3 p) { var v = WorldToViewportPoint(p); return isActiveAndEnabled && v.z >= nearClipPlane && v.z <= farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f; }

        // Nothing is drawn; the callbacks run as they would around a render.
        public void Render()
        {
            current = this;
            onPreCull?.Invoke(this); onPreRender?.Invoke(this);
            // Every buffer runs here in the order it was added, whatever its CameraEvent, while
            // Unity runs each at its own point in the render.
            foreach (var (evt, cb) in buffers.ToArray()) cb.Execute();
            onPostRender?.Invoke(this);
            current = null;
        }

        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer) => buffers.Add((evt, buffer));
        public void RemoveCommandBuffer(CameraEvent evt, CommandBuffer buffer) => buffers.RemoveAll(b => b.evt == evt && b.cb == buffer);
        public void RemoveCommandBuffers(CameraEvent evt) => buffers.RemoveAll(b => b.evt == evt);
        public CommandBuffer[] GetCommandBuffers(CameraEvent evt) => buffers.Where(b => b.evt == evt).Select(b => b.cb).ToArray();
    }

    public sealed class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f, range = 10f, spotAngle = 30f, bounceIntensity = 1f, shadowStrength = 1f, colorTemperature = 6570f;
        public LightShadows shadows;
        public LightRenderMode renderMode;
        public int cullingMask = -1;
        public bool useColorTemperature;
        public Texture cookie;
    }

    public static class RenderSettings
    {
        static RenderSettings() => EngineLoop.AddReset(Defaults);
        static void Defaults()
        {
            fog = false; fogColor = Color.gray; fogMode = FogMode.ExponentialSquared; fogDensity = 0.01f; fogStartDistance = 0f; fogEndDistance = 300f;
            ambientMode = AmbientMode.Skybox; ambientIntensity = 1f; ambientSkyColor = ambientEquatorColor = ambientGroundColor = new Color(0.2f, 0.2f, 0.2f, 1f);
            skybox = null; sun = null; reflectionIntensity = 1f; reflectionBounces = 1; defaultReflectionMode = DefaultReflectionMode.Skybox;
        }
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static FogMode fogMode = FogMode.ExponentialSquared;
        public static float fogDensity = 0.01f, fogStartDistance, fogEndDistance = 300f;
        public static AmbientMode ambientMode;
        public static float ambientIntensity = 1f;
        public static Color ambientSkyColor = new Color(0.2f, 0.2f, 0.2f, 1f), ambientEquatorColor = new Color(0.2f, 0.2f, 0.2f, 1f), ambientGroundColor = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Color ambientLight { get => ambientSkyColor; set => ambientSkyColor = value; }
        public static Material skybox;
        public static Light sun;
        public static float reflectionIntensity = 1f;
        public static int reflectionBounces = 1;
        public static DefaultReflectionMode defaultReflectionMode;
    }

    // The quality levels are the project's settings; the stand-in starts with Unity's default list, at its top level.
    public static class QualitySettings
    {
        static readonly string[] defaultNames = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static QualitySettings() => EngineLoop.AddReset(() => { names = defaultNames; level = 5; resolutionScalingFixedDPIFactor = 1f; shadowDistance = 150f; lodBias = 2f; vSyncCount = 1; antiAliasing = 0; });
        static int level = 5;
        public static string[] names { get; set; } = defaultNames;
        public static int GetQualityLevel() => level;
        /// <summary>
        /// Only the index changes; in Unity, switching levels also applies that level's settings,
        /// such as shadowDistance and antiAliasing, which stay unchanged here.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Mathf.Clamp(index, 0, names.Length - 1);
        public static float resolutionScalingFixedDPIFactor { get; set; } = 1f;
        public static float shadowDistance { get; set; } = 150f;
        public static float lodBias { get; set; } = 2f;
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
    public enum DefaultReflectionMode { Skybox, Custom }
}
