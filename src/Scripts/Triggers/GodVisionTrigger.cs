using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Trigger that adjust god vision
/// </summary>
public class GodVisionTrigger : TriggerOnlyByPlayer
{
    [Tooltip("God Vision that is gained per second in this trigger.")]
    public float godVisionIncreaseBySecond;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerStay(Collider col)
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
