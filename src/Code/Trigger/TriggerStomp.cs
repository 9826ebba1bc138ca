using DG.Tweening;
using UnityEngine;
using NodeCanvas.Framework;
using UnityEngine.Serialization;

/// <summary>
/// Trigger that only counts the player and reports which side was hit. Entry needs the blackboard
/// variable name for that side to be non-empty.
/// </summary>
public class TriggerStomp : TriggerOnlyByPlayer
{
    [TooltipAttribute("Which behavior tree we want to set the target transform.")]
    public Blackboard blackboardOwner;

    [TooltipAttribute("The target Behavior Tree Player Variable we want to set when player enter/exit front part of this trigger.")]
    [FormerlySerializedAs("m_FrontTargetString")]
    public string bvPlayerFrontTarget;

    [TooltipAttribute("The target Behavior Tree Player Variable we want to set when player enter/exit back part of this trigger. If is empty, then just use front target and no different between front and back.")]
    [FormerlySerializedAs("m_BackTargetString")]
    public string bvPlayerBackTarget;

    [TooltipAttribute("The target Behavior Tree float Variable we want to set for the distance between player and this trigger. We will set to 1000 once the player is outside of this trigger.")]
    [FormerlySerializedAs("m_DistanceToStomp")]
    public string bvFloatDistanceToStomp;

    [TooltipAttribute("The target Behavior Tree Transform Variable we want to set when player enter/exit this trigger, so we know the player hit which trigger")]
    [FormerlySerializedAs("m_TriggerString")]
    public string bvTransformTriggerHit;

    [TooltipAttribute("0.0f means front and back spilt equal. positive means the middle move forward, so the front target area is smaller")]
    public float middleLineOffset = 0f;

    [TooltipAttribute("The target player need to be climbing or not")]
    public bool m_RequireClimb = false;

    public Transform m_cacheForm;

    public bool _noBackTarget;

    public override void Awake()
    {
        base.Awake();
        m_cacheForm = transform;
    }

    public override void EnterTriggerAction()
    {
    }

    public override void ExitTriggerAction()
    {
    }

    public override bool TriggerEnterExtraCheck(Collider other)
    {
        // Recomputed on every entry so inspector edits apply. A null, empty or "none" back target
        // all mean that only the front target is used.
        _noBackTarget = bvPlayerBackTarget == null || bvPlayerBackTarget.Length == 0 || bvPlayerBackTarget == "none";

        // use angle to check
        Vector3 toCharacter = _player.transform.position - m_cacheForm.position;

        Vector3 stompForward;

        // for special situation, I want this trigger only count in the middle
        // so forward is always using owner's right dir, if closer to center of this collider, we can stomp
        if (middleLineOffset > 0)
        {
            stompForward = m_cacheForm.right;
        }
        else
        {
            // if no back target stomp, then just use collider forward
            stompForward = _noBackTarget ? m_cacheForm.up : -m_cacheForm.up;
        }


        // Plane through the trigger with its right axis as normal. Points on the negative side get
        // a negative distance and always pass. Example: offset 0.5 and a player 0.7 along right is
        // rejected, while 0.3 along right is accepted.
        if (middleLineOffset > 0)
        {
            // the right transform is around the center line of this trigger
            // use a plane to check

            var plane = new Plane(m_cacheForm.right, m_cacheForm.position);

            var distance = plane.GetDistanceToPoint(other.transform.position);

            if (distance > middleLineOffset)
                return false;
        }

        // Front means the player lies against stompForward. With no back target this result is
        // ignored, since the front name is used either way.
        var isFrontHit = Vector3.Dot(toCharacter, stompForward) < 0;

        var useString = (isFrontHit || _noBackTarget) ? bvPlayerFrontTarget : bvPlayerBackTarget;

        // if we haven't use the target bv string, we should return false.
        if (useString == null || useString.Length == 0)
            return false;

        return true;
    }

    /// <summary>
    /// With m_RequireClimb, the player must be climbing and holding at least one hand hold, or the
    /// per-frame check fails.
    /// </summary>
    public override bool TriggerUpdateExtraCheck(Transform trigger)
    {
        // check player climbing stuff
        if (m_RequireClimb)
        {
            var climbMgr = Player;

            if (!climbMgr.InClimb)
                return false;

            // hand climbing: holding on to hand holds
            if (climbMgr.m_targetClimbableHand.Count == 0)
                return false;
        }

        return true;
    }

    public override void Update()
    {
        base.Update();
    }
}
