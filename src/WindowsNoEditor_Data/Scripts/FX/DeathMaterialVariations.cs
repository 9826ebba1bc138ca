using UnityEngine;

namespace TalneRex.FX
{
    // The objects whose renderers carry the variations of a death material.
    public class DeathMaterialVariations : MonoBehaviour
    {
        public Object[] _deathMaterialVariations;
    }
}
