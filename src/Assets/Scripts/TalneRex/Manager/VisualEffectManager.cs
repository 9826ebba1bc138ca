using UnityEngine;

namespace TalneRex.Manager
{
    // Plays the pooled particle effects of the world.
    public class VisualEffectManager
    {
        // How a played effect moves: DontMove stays where it is played (or with what it is attached to).
        public enum VEPreset
        {
            DontMove,
        }

        public static VisualEffectManager _instance;
        public static VisualEffectManager Instance => _instance ?? (_instance = new VisualEffectManager());

        // The effect spawned at the position and turn, attached to the transform when one is given, with its particle systems played.
        public Transform PlayParticleSystemAtPosition(PoolNames.PoolManagerObj inEffect, Vector3 inPosition, Quaternion inRotation, VEPreset inPreset, Transform inAttach)
        {
            Transform effect = inEffect.SpawnOnOverride(inPosition, Vector3.zero, inRotation);
            if (effect == null)
                return null;

            if (inAttach != null)
                effect.SetParent(inAttach, true);
            foreach (ParticleSystem particles in effect.GetComponentsInChildren<ParticleSystem>())
                particles.Play();
            return effect;
        }
    }
}
