// Stand-in for Vegetation Studio Pro (AwesomeTechnologies): the vegetation system, instance info, instance renderers and touch-react colliders keep their settings; nothing is drawn.
using UnityEngine;

namespace AwesomeTechnologies.VegetationSystem
{
    public class VegetationSystemPro : MonoBehaviour
    {
        public static Material EmptyMaterial;
        public WindZone GlobalWindZone;
        public float DrawDistance;
        // Stand-in only: no grass instances exist to rebuild.
        public void UpdateGrassInstances(bool force) { }
    }
}
namespace AwesomeTechnologies.Vegetation
{
    public class VegetationItemInstanceInfo { }
}
namespace AwesomeTechnologies.TouchReact
{
    public class TouchReactCollider : MonoBehaviour
    {
        public float affectRange, autoStrengthRate, reboundSpeed;
        public bool useDrop;
    }
}
namespace AwesomeTechnologies.GrassLines
{
    public class InstanceRendererData : MonoBehaviour
    {
        public Material Material;
        public Renderer Mesh;
    }
}
