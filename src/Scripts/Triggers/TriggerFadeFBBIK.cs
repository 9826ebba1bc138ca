using System.Runtime.CompilerServices;
using UnityEngine;

public class TriggerFadeFBBIK : TriggerOnlyByPlayer
{
    public string triggerName;
    public Transform targetObject;
    public Vector3 _startPosition;
    public Vector3 _lastPosition;

    public bool IsInTrigger
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => default;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Awake()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SpawnParticleAtTrackedPosition(Transform inTransform)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TrackPosition(float inHeightOffset)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
    }
}
