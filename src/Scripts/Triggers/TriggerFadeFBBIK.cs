/*
 * Keeps a world position for an IK target object: Awake records the start, TrackPosition moves the
 * target to the player's position plus a height offset, and exit returns it to the start.
 * SpawnParticleAtTrackedPosition places a copy of a given transform at the last tracked position.
 * IsInTrigger exposes the base class's Acted flag.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class TriggerFadeFBBIK : TriggerOnlyByPlayer
{
    public string triggerName;
    public Transform targetObject;
    [Tooltip("The limb this trigger drives")]
    public FadeFBBIKBehavior.IKTarget isInTriggerOrDefaultBehavior;
    [Tooltip("The particle shown where the limb lands")]
    public Transform particleObject;
    [Tooltip("Where each limb reaches while the player is in this trigger")]
    public Transform leftHandTransformTarget, rightHandTransformTarget, leftFootTransformTarget, rightFootTransformTarget;
    public Vector3 _startPosition;
    public Vector3 _lastPosition;

    public bool IsInTrigger
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => Acted;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Awake()
    {
        base.Awake();
        // Without a target object, this trigger's own position is the start.
        _startPosition = targetObject != null ? targetObject.position : transform.position;
        _lastPosition = _startPosition;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SpawnParticleAtTrackedPosition(Transform inTransform)
    {
        if (inTransform != null)
            Instantiate(inTransform, _lastPosition, Quaternion.identity);
    }

    // The IK target follows the player's position, lifted by the offset.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TrackPosition(float inHeightOffset)
    {
        if (Player == null)
            return;
        _lastPosition = Player.transform.position + Vector3.up * inHeightOffset;
        if (targetObject != null)
            targetObject.position = _lastPosition;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
        // Enter reads the target's current position, so a spawn right after entry uses where the
        // target is rather than an older tracked point.
        _lastPosition = targetObject != null ? targetObject.position : _startPosition;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
        _lastPosition = _startPosition;
        if (targetObject != null)
            targetObject.position = _startPosition;
    }
}
