// Stand-in for UnityEngine: Gizmos (no-ops that keep color and matrix), UnityEngine.Profiling.Profiler, UnityEngine.Assertions.Assert.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireMesh(Mesh mesh, int submeshIndex, Vector3 position, Quaternion rotation, Vector3 scale) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        /// <summary>
        /// Samples are not recorded in this stub; in Unity they show in the Profiler window.
        /// </summary>
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object targetObject) { }
        public static void EndSample() { }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : System.Exception { public AssertionException(string message) : base(message) { } }

    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null) { if (!condition) throw new AssertionException(message ?? "Assertion failure. Value was False"); }
    }
}
