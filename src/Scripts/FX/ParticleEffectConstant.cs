using UnityEngine;

namespace TalneRex.FX
{
    // A lasting particle effect; its reach is its particles' start size times its emitter's radius.
    public class ParticleEffectConstant : MonoBehaviour
    {
        public class Emitter
        {
            public float startSize;
            public float radius;
        }

        public Emitter _emitter;

        public void Initialize()
        {
            ParticleSystem particleSystem = GetComponentInChildren<ParticleSystem>();
            _emitter = new Emitter { startSize = particleSystem.main.startSize.constant, radius = particleSystem.shape.radius };
        }
    }
}
