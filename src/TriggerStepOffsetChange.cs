/// <summary>
/// Swaps the player's step offset for stepOffset while inside, and restores the value cached on
/// entry at exit.
/// </summary>
public class TriggerStepOffsetChange : TriggerOnlyByPlayer
{
    public float stepOffset;
    public float _cacheStepOffset;
    public override void EnterTriggerAction()
    {
        _cacheStepOffset = Player.Local.GetComponent<UnityEngine.CharacterController>().stepOffset;
        Player.Local.GetComponent<UnityEngine.CharacterController>().stepOffset = stepOffset;
    }

    public override void ExitTriggerAction()
    {
        Player.Local.GetComponent<UnityEngine.CharacterController>().stepOffset = _cacheStepOffset;
    }
}
