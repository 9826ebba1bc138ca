/*
 * Requests an auto save when the player enters, if a linked bool is valid and true, and performs
 * it from Update once no scene change is running and GameMain exists. After a save, _autoSaved
 * blocks further saves until the player leaves. Leaving means this trigger's own exit or, when
 * externalExitTrigger is set, that trigger's exit event, which is hooked in Start and unhooked in
 * OnDestroy.
 */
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
        base.Awake();

        // The link is initialised only when it names a class other than the no-link marker.
        if (linkDataOnAutoSave != null && !string.IsNullOrEmpty(linkDataOnAutoSave._className) && linkDataOnAutoSave._className != TalneRex.Manager.DataManager.NoLinkClass)
            linkDataOnAutoSave.Init(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        if (externalExitTrigger != null)
            externalExitTrigger.onExitTriggerAction += InteralExitTriggerAction;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDestroy()
    {
        base.OnDestroy();

        if (externalExitTrigger != null)
            externalExitTrigger.onExitTriggerAction -= InteralExitTriggerAction;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update()
    {
        base.Update();

        // Save once the game is not changing scene; GameMain fades the audio around the save.
        if (_delayAutoSave && !GameMain.ChangingScene && GameMain.inst != null)
        {
            _delayAutoSave = false;
            _autoSaved = true;
            GameMain.inst.Save(true, true);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
        if (_autoSaved)
            return;

        if (linkDataOnAutoSave != null && linkDataOnAutoSave.IsValid && linkDataOnAutoSave.Value)
            _delayAutoSave = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
        // With an external exit trigger set, this trigger's own exit leaves the save state alone.
        if (externalExitTrigger == null)
            InteralExitTriggerAction();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InteralExitTriggerAction()
    {
        // Leaving lets the next visit save again.
        _autoSaved = false;
        _delayAutoSave = false;
    }
}
