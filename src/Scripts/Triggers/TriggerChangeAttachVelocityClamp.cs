/*
 * Swaps the player controller's attach velocity clamp for attachVelocity while the player is
 * inside and puts the saved value back on exit.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class TriggerChangeAttachVelocityClamp : TriggerOnlyByPlayer
{
    public float attachVelocity;

    public float _attachVelocity;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
        PlayerController controller = Player != null ? Player.GetComponent<PlayerController>() : null;
        if (controller == null)
            return;
        // If enter finds no controller nothing is saved, and exit still writes back whatever
        // _attachVelocity already held.
        _attachVelocity = controller.attachVelocityClamp;
        controller.attachVelocityClamp = attachVelocity;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
        PlayerController controller = Player != null ? Player.GetComponent<PlayerController>() : null;
        if (controller != null)
            controller.attachVelocityClamp = _attachVelocity;
    }
}
