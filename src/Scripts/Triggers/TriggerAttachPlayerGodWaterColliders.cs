/*
 * Links the player's left foot, right foot and hips rigidbodies to attachRigidbody with spring
 * joints while the player is inside, and destroys those joints on exit. Enter looks up each bone
 * through the humanoid animator, and Join adds one joint per body found, with settings copied from
 * a template. The three joint references let exit remove exactly what was added.
 */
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

    // The player's feet and pelvis hang on springs from the attach body while inside.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
        Animator animator = Player != null ? Player.Animator : null;
        // Without an animator or an attach body nothing is joined.
        if (animator == null || attachRigidbody == null)
            return;
        _leftFootRB = BoneBody(animator, HumanBodyBones.LeftFoot);
        _rightFootRB = BoneBody(animator, HumanBodyBones.RightFoot);
        _pelvisRB = BoneBody(animator, HumanBodyBones.Hips);
        _leftFootCapsule = Join(_leftFootRB, footAttachCapsule);
        // Both feet share the foot template; the hips use the pelvis template.
        _rightFootCapsule = Join(_rightFootRB, footAttachCapsule);
        _pelvisCapsule = Join(_pelvisRB, pelvisAttachCapsule);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
        if (_leftFootCapsule != null)
            Destroy(_leftFootCapsule);
        if (_rightFootCapsule != null)
            Destroy(_rightFootCapsule);
        if (_pelvisCapsule != null)
            Destroy(_pelvisCapsule);
        _leftFootCapsule = _rightFootCapsule = _pelvisCapsule = null;
    }

    public static Rigidbody BoneBody(Animator inAnimator, HumanBodyBones inBone)
    {
        Transform bone = inAnimator.GetBoneTransform(inBone);
        // Null when the bone is not mapped or has no rigidbody, and Join then adds nothing for it.
        return bone != null ? bone.GetComponent<Rigidbody>() : null;
    }

    // A spring on the attach body, set up like the template, holding the given body.
    public SpringJoint Join(Rigidbody inBody, SpringJoint inTemplate)
    {
        if (inBody == null)
            return null;
        SpringJoint joint = attachRigidbody.gameObject.AddComponent<SpringJoint>();
        joint.connectedBody = inBody;
        // Without a template the joint keeps SpringJoint's default settings.
        if (inTemplate != null)
        {
            joint.spring = inTemplate.spring;
            joint.damper = inTemplate.damper;
            joint.minDistance = inTemplate.minDistance;
            joint.maxDistance = inTemplate.maxDistance;
            joint.anchor = inTemplate.anchor;
        }
        return joint;
    }
}
