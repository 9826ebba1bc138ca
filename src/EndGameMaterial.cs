/*
 * When enabled, replaces the whole shared material array of every skinned and regular mesh
 * renderer on this object and its active children with meshMaterials, so each renderer's slot
 * count follows the array length.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class EndGameMaterial : MonoBehaviour
{
    [Tooltip("What materials we want to use for Mesh and Skin renderer. We will skip empty material")]
    public Material[] meshMaterials;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        foreach (var skin in GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            skin.sharedMaterials = meshMaterials;
        }

        foreach (var mesh in GetComponentsInChildren<MeshRenderer>())
        {
            mesh.sharedMaterials = meshMaterials;
        }
    }
}
