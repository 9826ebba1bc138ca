using UnityEngine;

namespace TalneRex.Core
{
    // Whose colliders an object's physics is part of: the world's, or the player's rig while the player holds it.
    public enum ColliderType
    {
        World,
        PlayerRig,
    }

    // An object's physics collider entry: its type follows whether the object is held in the player's rig.
    public class PhysicsColliderEntry
    {
        public Transform _transform;

        public ColliderType type
        {
            get
            {
                for (Transform parent = _transform; parent != null; parent = parent.parent)
                {
                    if (parent.GetComponent<Player>() != null)
                        return ColliderType.PlayerRig;
                }
                return ColliderType.World;
            }
        }
    }
}
