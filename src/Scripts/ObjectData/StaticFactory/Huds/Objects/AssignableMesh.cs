/*
 * Holds an item's renderer and the effects attached to it. AddEffect registers each effect once
 * with a matching hide flag and raises OnAssignMeshDone. OnEffectStart records the hit pose and
 * hides the renderers when asked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The mesh of an item that effects (fire, smoke, damage) take their shape and place from.
[System.Serializable]
public class AssignableMesh : MonoBehaviour
{
    [Serializable]
    public class MeshInfoRequests
    {
        public int count;
        public void AddRequest() { count++; }
        /// <summary>
        /// Stops at zero, so extra removals never make the count negative.
        /// </summary>
        public void RemoveRequest() { if (count > 0) count--; }
    }

    public  MeshRenderer meshRenderer;
    public SkinnedMeshRenderer skinnedMeshRenderer;
    public Transform unscaledTransform;

    public bool copySettings = true;
    public bool copyLocation = true;
    public bool copyRotation = true;
    public bool copyScale = true;
    public Vector3 meshExtensions;
    public MeshInfoRequests propRequestsMeshInfo = new MeshInfoRequests();

    // Effects attached to this mesh, and whether each hides the mesh once it starts (destroy effects).
    public List<AssignableMeshEffect> AssignableMesheffects = new List<AssignableMeshEffect>();
    /// <summary>
    /// Parallel to AssignableMesheffects: index i holds effect i's flag, kept aligned because
    /// AddEffect appends to both together.
    /// </summary>
    public List<bool> DisableOnDestroy = new List<bool>();
    public Vector3 lastHitPoint;
    public Vector3 lastHitEulerAngles;

    public event Action OnAssignMeshDone;

    public Bounds GetBounds()
    {
        if (meshRenderer != null)
        {
            // Bounds are in the mesh's local space, read through the MeshFilter on the same
            // object.
            return meshRenderer.GetComponent<MeshFilter>().sharedMesh.bounds;
        }
        
        // Used whenever meshRenderer is null.
        return skinnedMeshRenderer.sharedMesh.bounds;
    }

    public void AddEffect(AssignableMeshEffect inEffect, bool inDisableOnDestroy)
    {
        // A duplicate effect returns early, so the event fires only on a new addition.
        if (AssignableMesheffects.Contains(inEffect))
            return;
        AssignableMesheffects.Add(inEffect);
        DisableOnDestroy.Add(inDisableOnDestroy);
        OnAssignMeshDone?.Invoke();
    }

    public void OnEffectStart(bool inDisableOnDestroy, Vector3 inHitPoint, Vector3 inHitEulerAngles)
    {
        // The hit pose is stored even when the mesh stays visible.
        lastHitPoint = inHitPoint;
        lastHitEulerAngles = inHitEulerAngles;
        if (!inDisableOnDestroy)
            return;
        if (meshRenderer != null)
            meshRenderer.enabled = false;
        if (skinnedMeshRenderer != null)
            skinnedMeshRenderer.enabled = false;
    }
}
