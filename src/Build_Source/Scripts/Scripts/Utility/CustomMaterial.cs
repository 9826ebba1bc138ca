using UnityEngine;

namespace TalneRex
{
    // A renderer whose material is loaded later; keeps which material arrived in which slot.
    public class CustomMaterial : MonoBehaviour
    {
        public Material[] _loadedMaterials = new Material[0];

        public void OnCustomMaterialLoaded(Renderer inRenderer, int inMaterialIndex, Material inMaterial)
        {
            if (_loadedMaterials.Length <= inMaterialIndex)
                System.Array.Resize(ref _loadedMaterials, inMaterialIndex + 1);
            _loadedMaterials[inMaterialIndex] = inMaterial;
        }
    }
}
