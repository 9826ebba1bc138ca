using System;
using UnityEngine;

// What sticks to a deforming mesh (arrows) hears when the mesh is reset, and reads its body.
public partial class DeformCollision
{
    public event Action DeformCollisionReset;

    [Tooltip("The mesh cleans up what sticks to it by itself")]
    public bool enableCleanUp;

    public Rigidbody cachedRigidbody => GetComponentInParent<Rigidbody>();
}
