using TalneRex.Core;
using UnityEngine;

// The item as it is spawned again: its starting scale, its collider turned back on, and whether the player's rig holds it.
public partial class Item
{
    public class ItemPhysics
    {
        public PhysicsColliderEntry PCE = new PhysicsColliderEntry();
    }

    public Vector3 _startLocalScale = Vector3.one;
    public ItemPhysics _physics;

    public Vector3 StartLocalScale => _startLocalScale;

    public ItemPhysics DW => _physics ?? (_physics = new ItemPhysics { PCE = { _transform = transform } });

    public void TurnOnCollider()
    {
        if (_collider != null)
            _collider.enabled = true;
    }
}
