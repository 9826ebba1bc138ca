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
            _featherCollider = PlayerGameObject.GetComponent<FurFeatherCollider>();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
        base.EnterTriggerAction();
        if (_featherCollider != null)
            _featherCollider.Feather = featherMesh;

        if (PuzzleManager.MGR != null)
            PuzzleManager.MGR.OnCheckpointReached();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
        base.ExitTriggerAction();
        if (_featherCollider != null)
            _featherCollider.Feather = null;
    }
}
