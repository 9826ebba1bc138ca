/*
 * Carries the player's velocity through a hanging state by moving the animator root. Entry
 * captures velocity, plus a pull term when auto-pull is on, into _momentum. Each move step adds
 * push from the held input and advances the root by momentum scaled by the curve at _timer. Once
 * _timer passes the curve length, the root eases toward the grab camera locator instead. Update
 * only drives the effect speed from the size of the momentum.
 */
using UnityEngine;

public class PreserveMomentumBehavior : BaseBehavior
{
    public bool useOnEnterMomentum = true;
    public float minFXSpeed = 1.0f;
    public bool requireDash = false;

    // how much the player will conform to their momentum
    public AnimationCurve momentum;

    // apply momentum based on what direction the player pushed
    [Space]
    public bool useMomentumFromHeldDirection = true;
    public bool turnToHeldDirection = true;
    public float momentumFromHeldDirectionMultiplier = 20.0f;

    public Player m_player;
    public Vector3 _momentum;
    public float _timer;
    public float _deltaTime { get { return Time.deltaTime; } }

    public override void Init ( Character inCharacter )
    {
        base.Init( inCharacter );
        m_player = inCharacter as Player;
    }

    public override void OnStateEnter ( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        _momentum = m_player.velocity;
        _timer = 0.0f;

        if ( m_player.continuousAutoLigePull )
        {
            // The pull vector is weighted by 16, so a 0.5 unit offset adds 8 to the stored
            // momentum.
            _momentum += m_player.GetDistanceVector3InCharacterSpace() * 16.0f;
        }

        if ( useOnEnterMomentum && turnToHeldDirection )
        {
            m_player.m_skeletonHandler.AdjustForwardToFaceBestOf( m_player.m_transform.position
                + m_player.GetVectorInCharacterSpace( m_player.ApplyMinimumInputSystem(Vector3.forward) ) );
        }

        // don't want continous sounds to be playing
        m_player.DropFXSpeed();
    }

    public override void OnStateUpdate ( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        if ( _momentum.magnitude > minFXSpeed )
        {
            if ( requireDash )
            {
                m_player.SetFXSpeed( 0.0f );
            }
            else
            {
                m_player.SetFXSpeed( _momentum.magnitude );
            }
        }
    }

    public override void OnStateMove ( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        if ( useOnEnterMomentum )
        {
            if ( useMomentumFromHeldDirection )
            {
                _momentum += m_player.GetVectorInCharacterSpace( m_player.ApplyMinimumInputSystem(Vector3.forward) )
                    * _deltaTime * momentumFromHeldDirectionMultiplier;
            }

            // Past the curve's end, momentum is no longer applied and the root slides toward the
            // locator at 10 units per second, e.g. 0.2 units in a 0.02 s frame.
            if ( _timer >= momentum.GetLengthBasedOnWrapMode() )
            {
                // move smoothly from momentum to the normal movement if left alone.
                animator.rootPosition = Vector3.MoveTowards( animator.rootPosition,
                    m_player.grabNormalCamLocator.position, _deltaTime * 10.0f );
            }
            else
            {
                // Example: momentum (0,0,5), delta 0.02 s and curve value 0.5 move the root 0.05
                // units forward.
                animator.rootPosition += _momentum * _deltaTime * momentum.Evaluate( _timer );
            }

            _timer += _deltaTime;
        }
    }
}
