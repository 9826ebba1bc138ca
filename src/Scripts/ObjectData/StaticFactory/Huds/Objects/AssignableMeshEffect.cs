/*
 * Fits an effect onto a target AssignableMesh. Awake makes sure the effect carries its own
 * AssignableMesh, whose copy flags decide what SetMesh takes from the target. Create clones the
 * effect and binds the clone to a mesh.
 */
using UnityEngine;

// An effect (fire, smoke, damage, destroy) that takes the shape and place of an item's AssignableMesh.
public class AssignableMeshEffect : MonoBehaviour
{
    public AssignableMesh assignableMesh;
    public Vector3 meshExtensions;
    public bool disableMeshOnStart;
    public AssignableMesh _target;

    public void Awake()
    {
        if (assignableMesh == null)
            assignableMesh = GetComponent<AssignableMesh>();
        if (assignableMesh == null)
            assignableMesh = gameObject.AddComponent<AssignableMesh>();
    }

    public void SetMesh(AssignableMesh inMesh)
    {
        _target = inMesh;
        // A null mesh still clears _target, but nothing is copied or registered.
        if (inMesh == null)
            return;
        if (assignableMesh.copySettings)
        {
            assignableMesh.meshRenderer = inMesh.meshRenderer;
            assignableMesh.skinnedMeshRenderer = inMesh.skinnedMeshRenderer;
            meshExtensions = inMesh.meshExtensions;
        }
        Transform source = inMesh.transform;
        if (source != null)
        {
            if (assignableMesh.copyLocation)
                transform.position = source.position;
            if (assignableMesh.copyRotation)
                transform.rotation = source.rotation;
            // lossyScale is the target's world scale, and Create makes the effect with no parent,
            // so as local scale it matches.
            if (assignableMesh.copyScale)
                transform.localScale = source.lossyScale;
        }
        inMesh.AddEffect(this, disableMeshOnStart);
    }

    public AssignableMeshEffect Create(Transform inAt, AssignableMesh inMesh)
    {
        AssignableMeshEffect effect = Instantiate(this, inAt.position, inAt.rotation);
        // The clone is switched on before SetMesh, in case the source is kept inactive as a
        // template.
        effect.gameObject.SetActive(true);
        effect.SetMesh(inMesh);
        return effect;
    }
}
