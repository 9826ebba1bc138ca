/*
 * Copies skin parts onto characters. SkinnedMeshCopyRootAndBones.Get records a part's renderers
 * with their cloth, the first renderer's root bone and bones, its SkinnedMeshCopyData and its own
 * active switch. In each LateUpdate, SkinnedMeshCopyData hands its root bone and bones to the
 * renderers under it. StaticUtility finds bones by name and copies a source bone's pose and
 * Rigidbody settings onto a target bone.
 */
using System;
using UnityEngine;

// Where a skin's mesh copy takes its bones from when a character (owner) gives its own root.
[Serializable]
public struct MeshCopyData
{
    public Transform owner;
    public Transform sourceRootBoneTransform;
    public Transform[] bones;
    public string[] pattern;
}

// A skin part: the skinned mesh to copy onto a character, with the bones it was authored on.
public class SkinnedMeshCopyRootAndBones : MonoBehaviour
{
    [Serializable]
    public class RendererCloth
    {
        public SkinnedMeshRenderer renderer;
        public Cloth cloth;
        /// <summary>
        /// Reading renderer.material gives the renderer its own material copy on first access.
        /// </summary>
        public Material material => renderer.material;
    }

    public Transform rootBone;
    public Transform[] bones;
    public bool overrideSourceRootBone;
    public MeshCopyData[] sourceRootBoneList = new MeshCopyData[0];
    public SkinnedMeshCopyData skinnedMeshCopy;
    public RendererCloth[] meshRendererList = new RendererCloth[0];
    public bool wasActiveBeforeApply = true;

    /// <summary>
    /// A renderer without Cloth gets null. The root bone and bones come from the first renderer
    /// only, and they stay as they were when no renderer is found.
    /// </summary>
    public void Get()
    {
        SkinnedMeshRenderer[] renderers = GetComponentsInChildren<SkinnedMeshRenderer>(true);
        meshRendererList = new RendererCloth[renderers.Length];
        for (int i = 0; i < renderers.Length; i++)
            meshRendererList[i] = new RendererCloth { renderer = renderers[i], cloth = renderers[i].GetComponent<Cloth>() };
        if (renderers.Length > 0)
        {
            rootBone = renderers[0].rootBone;
            bones = renderers[0].bones;
        }
        if (skinnedMeshCopy == null)
            skinnedMeshCopy = GetComponentInChildren<SkinnedMeshCopyData>(true);
        // activeSelf is the object's own switch, whatever state its parents are in.
        wasActiveBeforeApply = gameObject.activeSelf;
    }
}

// The instance of a skin part on a character: drives its renderers with the character's bones.
public class SkinnedMeshCopyData : MonoBehaviour
{
    public Transform rootBone;
    public Transform sourceRootBoneTransform;
    public Transform[] bones = new Transform[0];

    public void Clone()
    {
        // This is a shallow copy: later changes to slots no longer reach whoever shared the old
        // array, but the Transforms themselves stay shared.
        bones = (Transform[])bones.Clone();
    }

    /// <summary>
    /// Runs after animation each frame. Only renderers on active objects are found, and each one
    /// gets this root and bone array.
    /// </summary>
    public void LateUpdate()
    {
        foreach (SkinnedMeshRenderer smr in GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            smr.rootBone = rootBone;
            smr.bones = bones;
        }
    }
}

// Cloth of a skin part, simulated relative to the character root.
public class AvatarClothControl : MonoBehaviour
{
    public GameObject clothRoot;
}

public static class StaticUtility
{
    /// <summary>
    /// Searches depth-first, parent before children, and the first match wins. For A with children
    /// B (which holds C) and C, searching for C returns B's child.
    /// </summary>
    public static Transform FindMatchingTransform(Transform inRoot, string inName)
    {
        if (inRoot == null)
            return null;
        if (inRoot.name == inName)
            return inRoot;
        for (int i = 0; i < inRoot.childCount; i++)
        {
            Transform found = FindMatchingTransform(inRoot.GetChild(i), inName);
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>
    /// Leaves the Rigidbody in place but takes it out of simulation and collisions. A null bone, or
    /// a bone without a Rigidbody, is skipped.
    /// </summary>
    public static void DisableRigidBody(this Transform inBone)
    {
        Rigidbody rb = inBone != null ? inBone.GetComponent<Rigidbody>() : null;
        if (rb == null)
            return;
        rb.isKinematic = true;
        rb.detectCollisions = false;
    }

    /// <summary>
    /// The local pose is copied even when the source has no Rigidbody. A target without a Rigidbody
    /// gets one added before the settings are copied.
    /// </summary>
    public static void MapAndCopyRigidbody(this Transform inBone, Transform inSource)
    {
        if (inBone == null || inSource == null)
            return;
        inBone.localPosition = inSource.localPosition;
        inBone.localRotation = inSource.localRotation;
        Rigidbody source = inSource.GetComponent<Rigidbody>();
        if (source == null)
            return;
        Rigidbody rb = inBone.GetComponent<Rigidbody>();
        if (rb == null)
            rb = inBone.gameObject.AddComponent<Rigidbody>();
        rb.mass = source.mass;
        rb.drag = source.drag;
        rb.angularDrag = source.angularDrag;
        rb.useGravity = source.useGravity;
        rb.isKinematic = source.isKinematic;
        rb.detectCollisions = source.detectCollisions;
    }
}
