using UnityEngine;

namespace TalneRex.FX
{
    // What the graphics settings act on: the scene's main light, the particles whose detail they scale, and whether they are being switched.
    public static class GraphicsSettings
    {
        public static Light sLight;
        public static ParticleSystemLOD sParticles;
        public static bool InTransition;
    }
}
