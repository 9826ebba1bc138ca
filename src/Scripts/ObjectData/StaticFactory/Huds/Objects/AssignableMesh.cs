using UnityEngine;

[System.Serializable]
public class AssignableMesh
{
    public  MeshRenderer meshRenderer;
    public SkinnedMeshRenderer skinnedMeshRenderer;
    public Transform transform;
    public Transform unscaledTransform;

    public Bounds GetBounds()
    {
        if (meshRenderer != null)
        {
            return meshRenderer.GetComponent<MeshFilter>().sharedMesh.bounds;
        }
        
        return skinnedMeshRenderer.sharedMesh.bounds;
    }
}
