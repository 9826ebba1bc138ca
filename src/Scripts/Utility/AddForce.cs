/*
 * Pushes the Rigidbody once at start; only ForceMode.Force treats the vector as local, and other
 * modes apply it in world space.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class AddForce : MonoBehaviour
{
    public ForceMode forceMode;
    public Vector3 force;

    public void Start()
    {
        Rigidbody rg = GetComponent<Rigidbody>();
        rg.AddForce(forceMode == ForceMode.Force ? rg.transform.TransformDirection(force) : force, forceMode);
    }
}
