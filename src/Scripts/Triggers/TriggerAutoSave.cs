using System.Runtime.CompilerServices;
using DG.Tweening;
using MEC;
using UnityEngine;

public class TriggerAutoSave : TriggerOnlyByPlayer
{
    [Tooltip("If this link data is valid and true, then we will auto save when we hit this trigger.")]
    public TalneRex.Data.LinkBool linkDataOnAutoSave;
    [Tooltip("We wan to use another trigger for exiting this")]
    public ExternalTrigger externalExitTrigger;

    public bool _autoSaved;
    public bool _delayAutoSave;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Awake()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDestroy()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update()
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
    public void InteralExitTriggerAction()
    {
    }
}
