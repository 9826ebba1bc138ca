/*
 * Points a set of LookAt and Aim IK solvers at a chosen target when the player enters and eases
 * their weights each frame. EnterTriggerAction resolves the target once and assigns it to every
 * solver. Update moves each weight toward maxWeight while the player is inside and not forced out,
 * and toward minWeight otherwise. ForceFadeOut can only be set, and the next enter clears it.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Trigger that fades in the look ats on an object. Used so they don't snap in place.
/// </summary>
public class TriggerFadeLookAtPlayer : TriggerOnlyByPlayer
{
    public MUtility.TargetTransformType targetTransform;
    public string sceneReference;

    public RootMotion.FinalIK.LookAtIK[] lookAts;
    public RootMotion.FinalIK.AimIK[] aimIKs;

    public float fadeInSpeed = 40;
    public float fadeOutSpeed = 40;

    public float maxWeight = 1;
    public float minWeight = 0;

    public bool _forceFadeOut;
    /// <summary>
    /// Set by enter and cleared by exit; together with _forceFadeOut it picks the weight goal in
    /// Update.
    /// </summary>
    public bool _inTrigger;

    public bool ForceFadeOut { [MethodImpl(MethodImplOptions.NoInlining)] set { _forceFadeOut = value; } }

    // What the look ats turn to: the player or one of its bones, or the named object of the scene.
    public Transform LookTarget()
    {
        if (targetTransform == MUtility.TargetTransformType.SceneReference || targetTransform == MUtility.TargetTransformType.SecondarySceneReference)
        {
            // Scene references are looked up by name on each enter; both reference kinds use the
            // same name, and a missing object gives a null target.
            GameObject reference = GameObject.Find(sceneReference);
            return reference != null ? reference.transform : null;
        }
        if (Player == null)
            return null;
        Animator animator = Player.Animator;
        // Player target kinds other than these six bones map to no bone and fall back to the
        // player's root transform, as does a bone the animator does not map.
        HumanBodyBones? bone = targetTransform == MUtility.TargetTransformType.PlayerHead ? HumanBodyBones.Head
            : targetTransform == MUtility.TargetTransformType.PlayerHips ? HumanBodyBones.Hips
            : targetTransform == MUtility.TargetTransformType.PlayerRightHand ? HumanBodyBones.RightHand
            : targetTransform == MUtility.TargetTransformType.PlayerLeftHand ? HumanBodyBones.LeftHand
            : targetTransform == MUtility.TargetTransformType.PlayerRightFoot ? HumanBodyBones.RightFoot
            : targetTransform == MUtility.TargetTransformType.PlayerLeftFoot ? HumanBodyBones.LeftFoot
            : (HumanBodyBones?)null;
        Transform boneTransform = bone.HasValue && animator != null ? animator.GetBoneTransform(bone.Value) : null;
        return boneTransform != null ? boneTransform : Player.transform;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
        _inTrigger = true;
        _forceFadeOut = false;
        Transform target = LookTarget();
        foreach (RootMotion.FinalIK.LookAtIK lookAt in lookAts)
            if (lookAt != null)
                lookAt.solver.target = target;
        foreach (RootMotion.FinalIK.AimIK aim in aimIKs)
            if (aim != null)
                aim.solver.target = target;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
        _inTrigger = false;
    }

    // The weights ease toward the max while the player is inside, and back to the min once out (or forced out).
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update()
    {
        base.Update();
        bool fadeIn = _inTrigger && !_forceFadeOut;
        float goal = fadeIn ? maxWeight : minWeight;
        // Speeds are percent of full weight per second: 40 adds 0.4 per second, so going from 0 to
        // 1 takes 2.5 seconds.
        float step = Time.deltaTime * (fadeIn ? fadeInSpeed : fadeOutSpeed) / 100f;
        foreach (RootMotion.FinalIK.LookAtIK lookAt in lookAts)
            if (lookAt != null)
                lookAt.solver.IKPositionWeight = Mathf.MoveTowards(lookAt.solver.IKPositionWeight, goal, step);
        foreach (RootMotion.FinalIK.AimIK aim in aimIKs)
            if (aim != null)
                aim.solver.IKPositionWeight = Mathf.MoveTowards(aim.solver.IKPositionWeight, goal, step);
    }
}
