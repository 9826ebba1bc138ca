using UnityEngine;

// The collider of the deforming mesh that does not deform, and the colliders casting friction on it.
public partial class DeformCollision
{
    public Collider constantCollider;
    public FrictionCasterMono frictionCasterMono;
}
