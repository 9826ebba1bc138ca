/*
 * At Start, each InstanceRendererData on this object or its active children gets its Material set
 * from the material of its own Mesh.
 */
using System.Runtime.CompilerServices;
using AwesomeTechnologies.GrassLines;
using UnityEngine;

public class InstanceRendererMaterial : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        foreach (var instanceRendererData in GetComponentsInChildren<InstanceRendererData>())
        {
            instanceRendererData.Material = instanceRendererData.Mesh.material;
        }
    }
}
