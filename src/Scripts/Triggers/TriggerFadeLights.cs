using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Fade in a light when the player enters this trigger.
/// </summary>
public class TriggerFadeLights : TriggerOnlyByPlayer
{
    public float lightFadeTime = 2f;
    public Light[] lights;

    public float[] _lightIntensity;
    public float _currentLightFadeTime;
    public bool _inTrigger;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Awake()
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

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update()
    {
    }
}
