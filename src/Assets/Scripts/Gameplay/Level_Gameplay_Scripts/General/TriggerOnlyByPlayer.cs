using System;
using TPCamera;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Triggers only by tag "Player"
/// </summary>
public class ExternalTrigger : TriggerOnlyByPlayer
{

    public event Action onEnterTriggerAction;

    public event Action onExitTriggerAction;

    public void ForceEnterTriggerAction()
    {
        if (onEnterTriggerAction != null)
        {
            onEnterTriggerAction();
        }
    }

    public override void EnterTriggerAction()
    {
        if (onEnterTriggerAction != null)
        {
            onEnterTriggerAction();
        }
    }

    public override void ExitTriggerAction()
    {
        if (onExitTriggerAction != null)
        {
            onExitTriggerAction();
        }
    }

}
