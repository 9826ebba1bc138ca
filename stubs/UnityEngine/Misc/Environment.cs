// Stand-in for UnityEngine: WindZone, Cloth (values are stored; there is no wind or cloth simulation).
namespace UnityEngine
{
    public enum WindZoneMode { Directional, Spherical }

    public class WindZone : Component
    {
        public WindZoneMode mode { get; set; }
        public float radius { get; set; } = 20f;
        public float windMain { get; set; } = 1f;
        public float windTurbulence { get; set; } = 1f;
        public float windPulseMagnitude { get; set; } = 0.5f;
        public float windPulseFrequency { get; set; } = 0.01f;
    }

    public class Cloth : Component
    {
        public bool enabled { get; set; } = true;
        public Vector3 externalAcceleration { get; set; }
        public Vector3 randomAcceleration { get; set; }
        public bool useTethers { get; set; } = true;
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which stops the transform's pending motion from
        /// affecting the cloth simulation.
        /// </summary>
        public void ClearTransformMotion() { }
    }
}
