/*
 * Per-skin boss references that BossSkinSwapper reads after a skin is applied: a climb collider, a
 * glow renderer and its flag, and an area trigger.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class BossSkin : Skin
{
    [Tooltip("Some bosses add their own climb mesh to the ignore colliders of TriggerPlayer")]
    public Collider ignoreClimbMeshCollider;
    public bool useForGlow;
    [Tooltip("Used for when a boss has glow that needs to be hooked up.")]
    [FormerlySerializedAs("yetiRenderer")]
    public SkinnedMeshRenderer glowRenderer;
    [Tooltip("The boss's AreaTriggerPlayer that the swapper's MeshCollisions link to")]
    public AreaTriggerPlayer AreaTriggerPlayer;
}
