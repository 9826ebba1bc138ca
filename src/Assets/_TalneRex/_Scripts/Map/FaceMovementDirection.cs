/*
 * Each frame, turns this object to face the target rigidbody's direction of travel.
 */
using UnityEngine;

public class FaceMovementDirection : MonoBehaviour
{
    public Rigidbody targetRigidbody;

    public void Update()
    {
        // Below 0.1 the last facing is kept rather than following a near-zero velocity.
        if (targetRigidbody.velocity.magnitude > 0.1f)
        {
            transform.forward = targetRigidbody.velocity.normalized;
        }
    }
}
