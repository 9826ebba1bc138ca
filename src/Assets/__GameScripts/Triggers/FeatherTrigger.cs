/*
 * Player-only trigger that gives a feather mesh to the player's FurFeatherCollider on entry,
 * clears it on exit, and reports a checkpoint to the puzzle manager on entry. The collider is
 * looked up whenever the player object is assigned.
 */
using UnityEngine;

public class FeatherTrigger : TriggerOnlyByPlayer
{
    public Transform featherMesh;
    public FurFeatherCollider _featherCollider;

    public override GameObject PlayerGameObject
    {
        set
        {
            base.PlayerGameObject = value;
            // This reads back through the inherited getter, so the component comes from the object
            // the base setter just stored.
            _featherCollider = PlayerGameObject.GetComponent<FurFeatherCollider>();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
        base.EnterTriggerAction();
        if (_featherCollider != null)
            _featherCollider.Feather = featherMesh;

        // The checkpoint call is skipped when no PuzzleSystemManager instance exists.
        if (TalneRex.Manager.PuzzleSystemManager.Inst != null)
            TalneRex.Manager.PuzzleSystemManager.Inst.OnCheckpointReached();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
        base.ExitTriggerAction();
        if (_featherCollider != null)
            _featherCollider.Feather = null;
    }
}
