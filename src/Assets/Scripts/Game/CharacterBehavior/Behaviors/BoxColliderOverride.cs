using UnityEngine;

// A state that swaps the character's collider for a box while it plays; a glide after a fall keeps the fall's box unlocked.
public class BoxColliderOverride : FSMBehavior
{
    /// <summary>
    /// Public fields on a state behaviour are serialized, so each animator state sets this
    /// separately.
    /// </summary>
    [Tooltip("Don't lock the box a second time when the state is entered again from a glide")]
    public bool _ignoreDoubleLock;
}
