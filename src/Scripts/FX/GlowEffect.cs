using System;
using UnityEngine;

namespace TalneRex.FX
{
    // The camera's glow image effect; it also shines the godrays of the death sequences (nothing is drawn here).
    public class GlowEffect : MonoBehaviour
    {
        // Where a godray stands: under a parent found by name, or in the world.
        [Serializable]
        public class GodRayTransform
        {
            public string parentName;
            public Vector3 position;
            public Quaternion rotation = Quaternion.identity;
            public Vector3 localPosition;
            public Quaternion localRotation = Quaternion.identity;
            public Vector3 localScale = Vector3.one;
        }

        [Serializable]
        public class GodRayFade
        {
            public double duration;
        }

        // A godray of a death sequence, shown from its start to its end time (normalized in the sequence).
        [Serializable]
        public class DeathGodRayLocus
        {
            public string name;
            public GodRayTransform transform = new GodRayTransform();
            public float startTime;
            public float endTime;
            public GodRayFade idleFadeIn = new GodRayFade();
            public GodRayFade idleFadeOut = new GodRayFade();
        }

        public static GlowEffect s_Instance;

        public DeathGodRayLocus[] targetedDeathGodrays = new DeathGodRayLocus[0];

        public void Awake()
        {
            s_Instance = this;
        }
    }
}
