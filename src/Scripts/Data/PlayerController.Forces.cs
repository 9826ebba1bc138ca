using UnityEngine;

// The velocity the controller carries from frame to frame, and finding a bone again under another root.
public partial class PlayerController
{
    // The velocity that carries the player on: read back as the estimated velocity, and given to the body when it is simulated.
    public void ApplyForce(Vector3 inVelocity)
    {
        _estimatedVelocity = inVelocity;
        if (_cacheRigidbody != null && !_cacheRigidbody.isKinematic)
            _cacheRigidbody.velocity = inVelocity;
    }

    // The transform of the same name as the bone under the root (the bone of another copy of the skeleton).
    public static Transform FindTransform(Transform inRoot, Transform inBone)
    {
        if (inRoot == null || inBone == null)
            return null;
        return inRoot.name == inBone.name ? inRoot : inRoot.FindDeepChild(inBone.name);
    }
}
