/*
 * Sets up and maintains a ledge hang. The hand targets are assigned through the setter properties
 * before entry. Entry places the support point between the hands and binds one effector curve per
 * hand. During a tagged window of the hanging animation, each update checks below each hand for
 * foot support. A hand's curve is started when no surface is found under it, and reset when one is
 * found or when the state is outside the window.
 */
using UnityEngine;

public partial class LedgeHangBehavior : FSMBehavior
{
    [Tooltip("The left hand original offset from character transform position in character space on ledge. Negative z mean the character can reach behind.")]
    public Vector3 m_LedgeLeftHandOffset;
    [Tooltip("The right hand original offset from character transform position in character space on ledge. Negative z mean the character can reach behind.")]
    public Vector3 m_LedgeRightHandOffset;
    [Tooltip("When shift on ledge we need at least this amount of movement")]
    public float m_LedgeShiftDeadZone;
    [Tooltip("The end capsule point extend from start point in character space to detect ledge")]
    public Vector3 m_LedgeCapsuleExtend;
    [Tooltip("The capsule radius of ledge detection")]
    public float m_LedgeCapsuleRadius;
    [Tooltip("Curves ID we want to apply to left hand effector while the character putting the hands on ledge")]
    public string m_LeftHandCurveID;
    [Tooltip("Curves ID we want to apply to right hand effector while the character putting the hands on ledge")]
    public string m_RightHandCurveID;
    [Tooltip("The left foot ray cast start offset from left hand position.")]
    public Vector3 m_LeftFootRayOffsetFromHand;
    [Tooltip("The right foot ray cast start offset from right hand position.")]
    public Vector3 m_RightFootRayOffsetFromHand;
    [Tooltip("The foot ray cast distance.")]
    public float m_FootRayDistance;

    /// <summary>
    /// Write-only; must be set before FSMStyleEnter, which reads both targets to place the support
    /// point.
    /// </summary>
    public EffectorAction.TargetDetail LeftHandTarget { set { _leftHandTarget = value; } }
    public EffectorAction.TargetDetail RightHandTarget { set { _rightHandTarget = value; } }

    public EffectorAction.TargetDetail _leftHandTarget;
    public EffectorAction.TargetDetail _rightHandTarget;
    public Player _player;
    public Vector3 m_dampVelocity;
    public EffectorCurve m_leftHandCurve;
    public EffectorCurve m_rightHandCurve;

    public override void Init ( Character inCharacter )
    {
        base.Init( inCharacter );
        _player = inCharacter as Player;
    }

    public override void FSMStyleEnter ( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        _player.ClearHandAndFootStamina();
        _player.SwitchClimbDirection( ClimbDirection.None, false );
        _player.SwitchPauseState( PauseState.None );
        _player.SwitchIKState( IKState.None );

        // Summing the normals averages their directions; two opposite normals sum to zero, and
        // Unity's normalized then yields a zero vector.
        Vector3 supportNormal = _leftHandTarget.worldNormal + _rightHandTarget.worldNormal;

        // The support point sits midway between the hands, e.g. (0,2,0) and (1,2,0) give
        // (0.5,2,0).
        _player.SetSupportPosition( ( _leftHandTarget.worldPosition + _rightHandTarget.worldPosition ) * 0.5f,
            supportNormal.normalized );

        _player.ZeroInputValues();

        _player.ResetRootMotionValues();
        _player.RemoveHandHoldMovement();

        // Fetches or adds the first enabled curve action on the left-hand effector. If no action
        // is returned, m_leftHandCurve keeps its previous value, and the null checks in update
        // guard its use.
        EffectorCurveAction leftHandCurveAction =
            _player.AddOrGetFirstEnabledAction<EffectorCurveAction>( IKHandler.sLeftHandID );

        if ( leftHandCurveAction )
        {
            m_leftHandCurve = leftHandCurveAction.FindCurveByID( m_LeftHandCurveID );

            if ( m_leftHandCurve )
                m_leftHandCurve.Init();
        }

        EffectorCurveAction rightHandCurveAction =
            _player.AddOrGetFirstEnabledAction<EffectorCurveAction>( IKHandler.sRightHandID );

        if ( rightHandCurveAction )
        {
            m_rightHandCurve = rightHandCurveAction.FindCurveByID( m_RightHandCurveID );

            if ( m_rightHandCurve )
                m_rightHandCurve.Init();
        }
    }

    public override void FSMStyleUpdate ( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        // Called on every update with the ledge-hanging target normalized time taken from the
        // parameter holder.
        _player.TransitionToNextStateWithNoFadeAtAnimationTime(
            _player.m_parameterHolder.targetNormalizedTimeLedgeHangingAnimationTagParam, -1.0f, false );


        // Foot checks run only while the state carries the ledge-hanging tag and its normalized
        // time lies within the start and end bounds, inclusive; otherwise both curves are reset.
        if ( stateInfo.IsTag( _player.m_parameterHolder.ledgeHangingAnimationTagParam ) &&
             ( ( stateInfo.normalizedTime >= _player.m_parameterHolder.startNormalizedTimeLedgeHangingAnimationTagParam ) &&
               ( stateInfo.normalizedTime <= _player.m_parameterHolder.endNormalizedTimeLedgeHangingAnimationTagParam ) ) )
        {
            // Casts along the character's down axis from the hand position plus a world-space foot
            // offset, limited to m_FootRayDistance and the ledge mask.
            bool hitHandLeft = Physics.Raycast( _player.GetPositionPointInWorldSpace( _leftHandTarget.worldPosition ) +
                                                _player.GetVectorInWorldSpace( m_LeftFootRayOffsetFromHand ),
                -_player.GetCharacterUp(), out RaycastHit hitInfo,
                m_FootRayDistance, _player.m_ledgeMask.value );

            bool hitHandRight = Physics.Raycast( _player.GetPositionPointInWorldSpace( _rightHandTarget.worldPosition ) +
                                                 _player.GetVectorInWorldSpace( m_RightFootRayOffsetFromHand ),
                -_player.GetCharacterUp(), out RaycastHit hitInfoTwo,
                m_FootRayDistance, _player.m_ledgeMask.value );

            // A hit means there is a foothold under this hand, so the curve is reset; no hit
            // starts it.
            if ( hitHandLeft )
            {
                if ( m_leftHandCurve )
                    m_leftHandCurve.Reset();
            }
            else
            {
                if ( m_leftHandCurve )
                    m_leftHandCurve.Start();
            }

            if ( hitHandRight )
            {
                if ( m_rightHandCurve )
                    m_rightHandCurve.Reset();
            }
            else
            {
                if ( m_rightHandCurve )
                    m_rightHandCurve.Start();
            }
        }
        else
        {
            if ( m_leftHandCurve )
                m_leftHandCurve.Reset();

            if ( m_rightHandCurve )
                m_rightHandCurve.Reset();
        }
    }
}
