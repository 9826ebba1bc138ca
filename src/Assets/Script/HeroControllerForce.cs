using UnityEngine;

public class HeroControllerForce : MonoBehaviour
{
    public float			pushPower = 1.0f;
    public float			mass =3;
    // Pushes the loose bodies the hero walks into along the ground, the heavier the body the less.
    public void OnControllerColliderHit(ControllerColliderHit hit)
    {
        Rigidbody body = hit.collider != null ? hit.collider.attachedRigidbody : null;
        if (body == null || body.isKinematic || hit.moveDirection.y < -0.3f)
            return;
        Vector3 pushDirection = new Vector3(hit.moveDirection.x, 0f, hit.moveDirection.z);
        body.velocity = pushDirection * pushPower * mass / Mathf.Max(body.mass, 0.01f);
    }
}
