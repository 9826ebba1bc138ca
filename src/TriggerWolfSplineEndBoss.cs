/*
 * Moves a wolf along a spline while the player is inside, switching its animator between walk and
 * pendulum by how closely the wolf's up axis matches pendulumUpDirection. The sequence ends once
 * the deform collision passes 100 %, leaving the wolf sitting.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class TriggerWolfSplineEndBoss : TriggerOnlyByPlayer
{
    [Tooltip("How close to straight vector3.down does the wolf need to be to stop forward movement and play pendulum")]
    public float downwardDotPendulum;
    public SplineFollower splineFollower;
    public float splineFollowerSpeed;
    public Animator wolfAnimator;
    public DeformCollision wolfDeformCollision;
    public Transform pendulumUpDirection;
    public string walkAnimatorBool;
    public string pendulumAnimatorBool;
    public string idleAnimatorBool;
    public string sitIdleAnimatorBool;
    public string attackAnimatorBool;
    public Animation playOnFinish;

    public bool _onFinishAnimPlayed;
    public bool _isInTrigger;
    
    public override void EnterTriggerAction()
    {
        _isInTrigger = true;
    }

    public override void ExitTriggerAction()
    {
        _isInTrigger = false;
    }

    public override void Update()
    {
        base.Update();
        if (_isInTrigger == false || _onFinishAnimPlayed)
            return;
        
        // The speed set here is overridden below in the pendulum case.
        splineFollower.SetSpeed(splineFollowerSpeed);
        // Past a value of 1 the spline stops, the wolf sits and this component disables itself;
        // _onFinishAnimPlayed is set only when a finish animation exists.
        if (wolfDeformCollision.curPercentCollision > 1f)
        {
            splineFollower.enabled = false;
            wolfAnimator.SetBool(pendulumAnimatorBool, false);
            wolfAnimator.SetBool(idleAnimatorBool, false);
            wolfAnimator.SetBool(sitIdleAnimatorBool, true);
            wolfAnimator.SetBool(walkAnimatorBool, false);
            wolfAnimator.SetBool(attackAnimatorBool, false);
            enabled = false;
            if (playOnFinish != null)
            {
                playOnFinish.Play(PlayMode.StopAll);
                _onFinishAnimPlayed = true;
            }
        }
        else
        {
            float dot = Vector3.Dot(wolfDeformCollision.transform.up,pendulumUpDirection.up);
            // The dot of two up axes is the cosine of the angle between them: with
            // downwardDotPendulum 0.9, a 20° tilt (about 0.94) halts the spline and plays the
            // pendulum, while 30° (about 0.87) walks.
            if (dot > downwardDotPendulum)
            {
                splineFollower.SetSpeed(0);
                
                wolfAnimator.SetBool(pendulumAnimatorBool, true);
                wolfAnimator.SetBool(idleAnimatorBool, false);
                wolfAnimator.SetBool(sitIdleAnimatorBool, false);
                wolfAnimator.SetBool(walkAnimatorBool, false);
                wolfAnimator.SetBool(attackAnimatorBool, false);
            }
            else
            {
                splineFollower.SetSpeed(splineFollowerSpeed);
            
                wolfAnimator.SetBool(pendulumAnimatorBool, false);
                wolfAnimator.SetBool(idleAnimatorBool, false);
                wolfAnimator.SetBool(sitIdleAnimatorBool, false);
                wolfAnimator.SetBool(walkAnimatorBool, true);
                wolfAnimator.SetBool(attackAnimatorBool, false);
            }
        }
    }
}
