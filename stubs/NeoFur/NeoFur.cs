// Stand-in for NeoFur (NeoFurUnityPlugin): fur components keep their settings and the manager keeps the registered furs; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace NeoFurUnityPlugin
{
    public class NeoFur : MonoBehaviour
    {
        public static class Manager
        {
            public static readonly List<NeoFur> Furs = new List<NeoFur>();
            static Manager() => EngineLoop.AddReset(Furs.Clear);
            public static void RegisterAwake(NeoFur fur) { if (fur != null && !Furs.Contains(fur)) Furs.Add(fur); }
            public static void UnregisterDestroy(NeoFur fur) => Furs.Remove(fur);
        }
        public int shellCount;
        public Camera camera;
    }

    public class NeoFurAsset : MonoBehaviour
    {
        public int shellCount, shellNum;
        public float FurLength, gravityPower;
        public Material templateMaterial;
        public MeshRenderer meshRenderer;
        // Stand-in only: no fur material is baked; the template is kept.
        public void RebakeMaterial(bool force) { }
    }
}
