using System.Runtime.CompilerServices;
using UnityEngine;

public class TriggerAttachPlayerGodWaterColliders : TriggerOnlyByPlayer
{
    public Rigidbody attachRigidbody;
    public SpringJoint footAttachCapsule;
    public SpringJoint pelvisAttachCapsule;

    public Rigidbody _leftFootRB;
    public Rigidbody _rightFootRB;
    public Rigidbody _pelvisRB;

    public SpringJoint _leftFootCapsule;
    public SpringJoint _rightFootCapsule;
    public SpringJoint _pelvisCapsule;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
    }
}
