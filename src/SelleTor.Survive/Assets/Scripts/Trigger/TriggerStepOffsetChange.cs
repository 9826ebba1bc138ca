public class TriggerStepOffsetChange : TriggerOnlyByPlayer
{
    public float stepOffset;
    public float _cacheStepOffset;
    public override void EnterTriggerAction()
    {
        _cacheStepOffset = Player.Local.Character.CharacterController.stepOffset;
        Player.Local.Character.CharacterController.stepOffset = stepOffset;
    }

    public override void ExitTriggerAction()
    {
        Player.Local.Character.CharacterController.stepOffset = _cacheStepOffset;
    }
}
