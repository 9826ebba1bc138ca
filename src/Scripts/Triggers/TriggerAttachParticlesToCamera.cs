using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Attaches all the particles in this to the camera and plays them when you enter the trigger.
/// </summary>
public class TriggerAttachParticlesToCamera : TriggerOnlyByPlayer
{
    public PAParticleField[] paParticleFields;
    public float particleFieldFadeTime;
    public ParticleSystem[] otherParticles;

    public float _currentFadeTime;
    public bool _entered;
    public bool _exited;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
    }

    /// <summary>
    /// Force an enter
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ForceEnter()
    {
    }

    /// <summary>
    /// Force an exit
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ForceExit()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDisable()
    {
    }
}
