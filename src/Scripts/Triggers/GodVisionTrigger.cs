/*
 * Adds godVisionIncreaseBySecond per second to the player's god vision while the player stays
 * inside and the base class reports Acted; the enter and exit actions do nothing.
 */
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
        if (Acted && Player.IsAncestor(col.transform) && Player.PlayerData != null)
        {
            Player.PlayerData.GodVision += godVisionIncreaseBySecond * Time.deltaTime;
        }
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
