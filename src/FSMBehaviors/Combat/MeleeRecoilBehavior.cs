/*
 * Starts the melee recoil state: entry turns ragdoll off and sets the animator look-at weight to
 * zero.
 */
using UnityEngine;

public class MeleeRecoilBehavior : FSMBehavior
{
    public PoolNames.MasterAudioSound recoilSound;

    public Player _player;

	public override void Init ( Character inCharacter )
	{
		base.Init( inCharacter );
		_player = inCharacter as Player;
	}

	public override void FSMStyleEnter ( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		_player.m_skeletonHandler.Ragdoll( false );
		animator.SetLookAtWeight( 0 );
	}
}
