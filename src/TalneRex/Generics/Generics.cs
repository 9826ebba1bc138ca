using UnityEngine;

namespace TalneRex.Generics
{
    // Helpers the trigger objects use to bring their objects into the world.
    public static class GenericExtensions
    {
        // The object when it still has to be instantiated (it is not in a loaded scene), otherwise nothing.
        public static GameObject InstantiateAsyncOrNot(this GameObject go)
        {
            // Nothing is copied here: a scene object and a null both give null, and a prefab asset
            // comes back as itself.
            return go != null && !go.scene.IsValid() ? go : null;
        }

        // A copy of the object beside it, under the same parent.
        public static GameObject InstNotInScripts(this GameObject go)
        {
            return Object.Instantiate(go, go.transform.parent);
        }
    }

    // Collisions between a vehicle's (or spawned object's) colliders and the one that carries it.
    public static class Airship
    {
        public static void IgnoreCollider(Collider inCollider, Collider inOther, bool inCollide)
        {
            // A missing collider makes this do nothing. inCollide false makes the pair ignore each
            // other; true lets them collide again.
            if (inCollider != null && inOther != null)
                Physics.IgnoreCollision(inCollider, inOther, !inCollide);
        }
    }
}
