/*
 * Drives a player's melee state from Animator callbacks and ties the player to the target's
 * MasterAI. Entering the state resets pull state and finds the AI through the target's
 * AIStateHandler. While a pull timer runs, each update moves the player toward the AI. Root motion
 * then snaps the player's position to the AI and turns the player toward the AI's rotation.
 */
using UnityEngine;

public class MeleeBehavior : FSMBehavior
{
    public PoolNames.MasterAudioSound attackSound;
    [Space]
    public bool turnPlayerToBetterFaceForwardEnemy;

	public float maxAttackReachRange;
	public float maxPullPlayerRange;
	public float pullTime;
	[Range(-1.0f, 1.0f)]
	public float pullPlayerDot;
	[Range(-1.0f, 1.0f)]
	public float minForwardDot;
    public float turnSpeed;
    public float maxMoveSpeedToPull;

	public Player _player;
	public MasterAI _masterAI;
    public Vector3 _pullPlayerAmount;
    public float _pullTimer;
    public bool _pulled;
    public Vector3 _momentum;

	public override void Init ( Character inCharacter )
	{
		base.Init( inCharacter );
		// Yields null when the character isn't a Player, and every other callback dereferences
		// _player.
		_player = inCharacter as Player;
	}

	public override void FSMStyleEnter ( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		_player.DetachFromClimbObject( stateInfo );
        _player.m_skeletonHandler.Ragdoll( false );
        animator.SetLookAtWeight( 0 );
        _pulled = false;
        _momentum = Vector3.zero;

        AIStateHandler aiStateHandler = _player.m_targetCharacter.GetComponent<AIStateHandler>();
        // A null _masterAI makes both FSMStyleUpdate and OnStateMove do nothing.
        _masterAI = aiStateHandler != null ? aiStateHandler.masterAI : null;

        if ( turnPlayerToBetterFaceForwardEnemy && _masterAI != null )
        {
            _player.m_skeletonHandler.AdjustForwardToFaceBestOf(
                _masterAI.transform.position, _masterAI.transform.position, 90.0f );
        }
    }

    public override void FSMStyleUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        if ( _pullTimer > 0.0f && _masterAI != null )
        {
            _pullTimer = Mathf.MoveTowards( _pullTimer, 0.0f, Time.deltaTime );
            // The blend factor rises from 0 to 1 as the timer drains. With pullTime 0.5 and 0.25
            // left it is 0.5, halfway from the offset position to the AI.
            _player.m_transform.position = Vector3.Lerp(
                _player.m_transform.position + _pullPlayerAmount, _masterAI.transform.position, 1.0f - ( _pullTimer / pullTime ) );
        }
    }

    public override void OnStateMove ( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        if ( _masterAI == null )
        {
            return;
        }
        // After the pull, root motion pins the player onto the AI and turns at 360 degrees per
        // second. During the pull, position is held and turning uses turnSpeed.
        if ( _pullTimer <= 0.0f )
        {
            animator.rootPosition = _masterAI.transform.position;
            animator.rootRotation =
				Quaternion.RotateTowards( _player.m_transform.rotation, _masterAI.transform.rotation, 360.0f * Time.deltaTime );
		}
        else
        {
            animator.rootPosition = _player.m_transform.position;
            animator.rootRotation =
                Quaternion.RotateTowards( _player.m_transform.rotation, _masterAI.transform.rotation, turnSpeed * Time.deltaTime );
        }
	}
}
