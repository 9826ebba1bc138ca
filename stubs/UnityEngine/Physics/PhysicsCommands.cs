// Stand-in for UnityEngine: RaycastCommand, SpherecastCommand, CapsulecastCommand (ScheduleBatch answers at once through Physics).
using Unity.Collections;
using Unity.Jobs;

namespace UnityEngine
{
    public struct RaycastCommand
    {
        public RaycastCommand(Vector3 from, Vector3 direction, float distance = float.MaxValue, int layerMask = Physics.DefaultRaycastLayers, int maxHits = 1)
        { this.from = from; this.direction = direction; this.distance = distance; this.layerMask = layerMask; this.maxHits = maxHits; }
        public Vector3 from { get; set; }
        public Vector3 direction { get; set; }
        public float distance { get; set; }
        public int layerMask { get; set; }
        public int maxHits { get; set; }

        /// <summary>
        /// Unity schedules a job whose results are ready only once its handle completes. This stub
        /// answers every command at once, ignores dependsOn and minCommandsPerJob, and returns a
        /// default handle.
        /// </summary>
        public static JobHandle ScheduleBatch(NativeArray<RaycastCommand> commands, NativeArray<RaycastHit> results, int minCommandsPerJob, JobHandle dependsOn = default)
        {
            int per = commands.Length > 0 ? System.Math.Max(1, results.Length / commands.Length) : 1;
            for (int i = 0; i < commands.Length; i++)
            {
                var c = commands[i]; int n = System.Math.Min(System.Math.Max(1, c.maxHits), per);
                var hits = Physics.RaycastAll(c.from, c.direction, c.distance, c.layerMask);
                for (int k = 0; k < n && i * per + k < results.Length; k++) results[i * per + k] = k < hits.Length ? hits[k] : default;
            }
            return default;
        }
    }

    public struct SpherecastCommand
    {
        public SpherecastCommand(Vector3 origin, float radius, Vector3 direction, float distance = float.MaxValue, int layerMask = Physics.DefaultRaycastLayers)
        { this.origin = origin; this.radius = radius; this.direction = direction; this.distance = distance; this.layerMask = layerMask; }
        public Vector3 origin { get; set; }
        public float radius { get; set; }
        public Vector3 direction { get; set; }
        public float distance { get; set; }
        public int layerMask { get; set; }

        public static JobHandle ScheduleBatch(NativeArray<SpherecastCommand> commands, NativeArray<RaycastHit> results, int minCommandsPerJob, JobHandle dependsOn = default)
        {
            for (int i = 0; i < commands.Length && i < results.Length; i++)
            {
                var c = commands[i];
                Physics.SphereCast(c.origin, c.radius, c.direction, out var hit, c.distance, c.layerMask);
                results[i] = hit;
            }
            return default;
        }
    }

    public struct CapsulecastCommand
    {
        public CapsulecastCommand(Vector3 p1, Vector3 p2, float radius, Vector3 direction, float distance = float.MaxValue, int layerMask = Physics.DefaultRaycastLayers)
        { point1 = p1; point2 = p2; this.radius = radius; this.direction = direction; this.distance = distance; this.layerMask = layerMask; }
        public Vector3 point1 { get; set; }
        public Vector3 point2 { get; set; }
        public float radius { get; set; }
        public Vector3 direction { get; set; }
        public float distance { get; set; }
        public int layerMask { get; set; }

        public static JobHandle ScheduleBatch(NativeArray<CapsulecastCommand> commands, NativeArray<RaycastHit> results, int minCommandsPerJob, JobHandle dependsOn = default)
        {
            for (int i = 0; i < commands.Length && i < results.Length; i++)
            {
                var c = commands[i];
                Physics.CapsuleCast(c.point1, c.point2, c.radius, c.direction, out var hit, c.distance, c.layerMask);
                results[i] = hit;
            }
            return default;
        }
    }
}
