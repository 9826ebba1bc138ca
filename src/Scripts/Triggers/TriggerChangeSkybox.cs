using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class TriggerChangeSkybox : TriggerOnlyByPlayer
{
    public Material skybox;
    [Tooltip("When entering the trigger the blend will go from 0 to 1, and reverse on exit.")]
    public bool                 fadeBlendCubemaps;
    public float blendTime;
    public bool blendBasedOnCurve;
    [Tooltip("X = time, Y = amount 0-1")]
    public AnimationCurve       blendCurve;

    public Material             _oldSkybox;

    public float _currentBlendTime = 0;
    public bool _entered;
    public bool _exited;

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
