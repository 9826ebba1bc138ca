/*
 * Forwards the base class's enter and exit callbacks to two public events, so other scripts can
 * react to the player crossing this trigger by subscribing. The two bool flags are only stored
 * here for subscribers to read.
 */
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

    [Tooltip("When the player leaves through this, the objects it made are destroyed and the game reloads")]
    public bool destroyGameObjectsOnExit;

    [Tooltip("When the player leaves through this, the objects are made again for the opposite link data")]
    public bool flipDeadAlive;

    /// <summary>
    /// Raises the enter event on demand, even with no player inside; nothing happens when no
    /// handler is subscribed.
    /// </summary>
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
