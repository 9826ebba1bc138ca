using System.Runtime.CompilerServices;
using UnityEngine;

public class TriggerChangeAttachVelocityClamp : TriggerOnlyByPlayer
{
    public float attachVelocity;

    public float _attachVelocity;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
    }
}
