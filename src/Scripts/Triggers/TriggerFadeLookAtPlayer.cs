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
    public bool _inTrigger;

    public bool ForceFadeOut { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update()
    {
    }
}
