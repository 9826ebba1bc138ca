using System;
using RootMotion.Dynamics;
using UnityEngine;

// How an action hands the character over to its ragdoll: the bones the ragdoll follows, and what sends the puppet flying.
public partial struct AnimatorAction
{
    [Serializable]
    public class BoneMapping
    {
        public Transform animator;
        public Transform ragdollJoint;
    }

    [Tooltip("The animated bones and the ragdoll joints that follow them, the root first")]
    public BoneMapping[] boneMappings;
    [Tooltip("What takes the puppet over when the ragdoll starts in the air")]
    public RagdollForcible ragdollFourcible;

    // The ragdoll starts once the state has played up to the start time.
    public bool IsStartRagdollTime(float inNormalizedTime, float inStartTime)
    {
        return inNormalizedTime >= inStartTime;
    }
}

// Hands a puppet thrown into the air back to physics: active or kinematic, pinned to the animation or free.
[Serializable]
public class RagdollForcible
{
    public void BringPuppetBackFromMidAir(PuppetMaster inPuppet, bool inActive, bool inPinned)
    {
        inPuppet.mode = inActive ? PuppetMaster.Mode.Active : PuppetMaster.Mode.Kinematic;
        inPuppet.pinWeight = inPinned ? 1f : 0f;
    }
}
