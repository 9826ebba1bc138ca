/*
 * Stores a box offset and size and draws that box as a gizmo when the object is selected.
 */
using UnityEngine;
using TalneRexLibrary;
using Utility = TalneRex.Utility;

public class NavMeshBlock : MonoBehaviour
{
    public Vector3 center;
    
    public Vector3 size;

    public void OnDrawGizmosSelected()
    {
        // The offset is subtracted from the position, and the box stays axis-aligned.
        Util.DrawBox(transform.position - center, Quaternion.identity, size);
    }
}
