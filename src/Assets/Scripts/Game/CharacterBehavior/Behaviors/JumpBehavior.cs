/*
 * Handles the jump state for a Player. Init caches the default slope limit and subscribes to
 * PassiveSystem post-updates, which store an animator transition hash; OnDestroy unsubscribes.
 * Enter and each update build a forward target velocity scaled by jumpDistanceScale, flatten it on
 * steep ground and lift its forward part to a floor. Enter also launches the jump through DoJump
 * and sets collider offsets that Exit resets to fixed values. Update plays the terrain jump sound
 * at two normalized times and calls TryGroundLeap when a suitable transition is found.
 */
using Kit;
using UnityEngine;
using PoolNames;

public class JumpBehavior : FSMBehavior
{
    [Tooltip("Scale we want to multiple to animation jump distance. 2 means twice jump distance of animation")]
    public float jumpDistanceScale;
    [Tooltip("The initial jump height velocity from ground")]
    public float jumpHeightVelocity;
    [Tooltip("The initial jump out of water height velocity specific")]
    public float waterJumpHeightVelocity;
    [Tooltip("What's the slope limit can continue jump forward")]
    public float jumpSlopeLimit;
    [Tooltip("The minimum amount of forward momentum in the jump")]
    public float forwardMagnitudeLowerClamp;

    public PoolNames.MasterAudioSound jumpRockSound;
    public PoolNames.MasterAudioSound jumpSnowSound;
    public PoolNames.MasterAudioSound jumpDeepSnowSound;
    public PoolNames.MasterAudioSound jumpWoodSound;
    public PoolNames.MasterAudioSound jumpWaterSound;
    public PoolNames.MasterAudioSound jumpIceSound;
    public float jumpSoundOneNormalizedTime;
    public float jumpSoundTwoNormalizedTime;
    public bool _jumpOnePlayed;
    public bool _jumpTwoPlayed;

    public Player _player;
    public float _originalSlopeLimit;
    public int _ableJumpLandHash;

    public const float deepSnowDepth = 0.6f;

    public override void Init(Character inCharacter)
	{
		base.Init(inCharacter);

		_player = (Player)inCharacter;

		// Cached once at Init. Exit restores this value rather than the slope limit that was in
		// effect when the state was entered.
		_originalSlopeLimit = _player.colliderExpanded.defaultSlopeLimit;

        _player.manager.GetManager<PassiveSystem>().onPostUpdate += PassiveOnPostUpdate;
    }

    public void OnDestroy()
    {
        _player.manager.GetManager<PassiveSystem>().onPostUpdate -= PassiveOnPostUpdate;
    }

    public void PassiveOnPostUpdate(PassiveSystem inPassiveSystem)
    {
        // Stores the passive's effect value as an animator transition name hash, which is compared
        // against Any State transitions in FSMStyleUpdate.
        _ableJumpLandHash = inPassiveSystem.GetPassive(33).effectData[0];
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
	{
        _jumpOnePlayed = false;
        _jumpTwoPlayed = false;

        PlayJumpSound();

        var terrainType = _player.characterCore != null ? GameLayers.GetTerrainType(_player.characterCore.position) : TerrainRendering.TerrainType.Default;
        // Water terrain selects the water launch velocity. Every other terrain type uses
        // jumpHeightVelocity.
        var jumpVel = terrainType == TerrainRendering.TerrainType.Water ? waterJumpHeightVelocity : jumpHeightVelocity;
        
		// For example, a forward magnitude of 4 with a scale of 1.5 gives a target speed of 6
		// along character forward.
		_player.targetVelocity = _player.characterCore.forward * _player.jumpStraightForwardMagnitude * jumpDistanceScale;

        // sqrMagnitude above 1 means a speed above 1; slower targets skip the slope check.
        if (_player.targetVelocity.sqrMagnitude > 1f)
        {
            // With a horizontal velocity, flat ground gives 90 degrees, uphill slopes give more
            // and downhill slopes give less. A 20-degree uphill gives 110 degrees.
            var terrainAngleY = Vector3.Angle(_player.colliderExpanded.NormalOnGround(), _player.targetVelocity);

            if (terrainAngleY > jumpSlopeLimit)
            {
                _player.targetVelocity = Vector3.ProjectOnPlane(_player.targetVelocity, _player.characterCore.up);
            }
        }

        // Clamp down the forward momentum to much on slopes.
        var forwardMomentum = Vector3.Dot(_player.targetVelocity, _player.characterCore.forward);
        // Lifts the forward component to the floor. A momentum of 1 with a clamp of 3 adds 2 along
        // forward.
        if (forwardMomentum < forwardMagnitudeLowerClamp)
        {
            _player.targetVelocity += _player.characterCore.forward.normalized * (forwardMagnitudeLowerClamp - forwardMomentum);
        }

        _player.rigidbodyExpanded.DoJump(
            jumpVel,
            _player.GetComponent<CompositionHolder>().collectiveSource,
            jumpDistanceScale,
            false,
            StatChangeData.Default
        );

        //Fix for pendulum
        if (_player.movementHandler)
        {
            // Unity's null check on the component. XZ locking stays off for the rest of the jump.
            _player.movementHandler.enableLockXZ = false;
        }

        // Height difference because character is easily snagging on ceilings when going straight up
        _player.colliderExpanded.heightDifference = stateInfo.length * 0.15f;
        // Lowered for the jump. Exit sets it back to 0.25, and sets heightDifference to 0.05.
        _player.colliderExpanded.offsetAtGround = 0.08f;
    }

    public void PlayJumpSound()
    {
        // Returns early when the terrain's soundBits are zero. Otherwise only the water or the
        // rock sound is chosen here.
        if (_player == null || _player.actorTerrainType.finalResult.soundBits == 0) return;

        var terrainType = _player.characterCore != null ? GameLayers.GetTerrainType(_player.characterCore.position) : TerrainRendering.TerrainType.Default;
        var jumpSound = terrainType == TerrainRendering.TerrainType.Water ? jumpWaterSound : jumpRockSound;

        MASTER_AUDIO_BRIDGE.instance.PlaySound(jumpSound);
    }

    public override void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        // Each flag resets in Enter, so each timed sound plays at most once per jump, on top of
        // the sound Enter plays.
        if (stateInfo.normalizedTime >= jumpSoundOneNormalizedTime && _jumpOnePlayed == false)
        {
            _jumpOnePlayed = true;

            PlayJumpSound();
        }

        if (stateInfo.normalizedTime >= jumpSoundTwoNormalizedTime && _jumpTwoPlayed == false)
        {
            _jumpTwoPlayed = true;

            PlayJumpSound();
        }

        // Recomputed each frame from the same inputs as in Enter, so changes to
        // jumpStraightForwardMagnitude apply during the jump.
        _player.targetVelocity = _player.characterCore.forward * _player.jumpStraightForwardMagnitude * jumpDistanceScale;

        if (_player.targetVelocity.sqrMagnitude > 1f)
        {
            var terrainAngleY = Vector3.Angle(_player.colliderExpanded.NormalOnGround(), _player.targetVelocity);

            if (terrainAngleY > jumpSlopeLimit)
            {
                _player.targetVelocity = Vector3.ProjectOnPlane(_player.targetVelocity, _player.characterCore.up);
            }
        }

        // Clamp down the forward momentum to much on slopes.
        var forwardMomentum = Vector3.Dot(_player.targetVelocity, _player.characterCore.forward);
        if (forwardMomentum < forwardMagnitudeLowerClamp)
        {
            _player.targetVelocity += _player.characterCore.forward.normalized * (forwardMagnitudeLowerClamp - forwardMomentum);
        }

        // While sneakyMoverRef is set, no ground leap is attempted.
        if (_player.sneakyMoverRef != null) return;

        var animatorInfo = animator.GetAnimatorTransitionInfo(0);
        var nextState = EnumCharacterState.None;

        // A layer-0 transition that is not from Any State always selects a ground leap. An Any
        // State transition counts only when its name hash equals the passive-supplied hash.
        if (animatorInfo.anyState == false)
        {
            nextState = EnumCharacterState.GroundLeap;
        }
        else
        {
            if (animatorInfo.nameHash == _ableJumpLandHash)
            {
                nextState = EnumCharacterState.GroundLeap;
            }
        }

        if (nextState != EnumCharacterState.None)
        {
            if (_player.lastAudioEvent3 != null)
            {
                // lastAudioEvent3 is voided when biking, or when the state's normalized time plus
                // the transition progress exceeds 0.95, for example 0.8 + 0.2.
                var current = _player.GetAnimatorStateInfo(0);

                if (_player.currentFSMState == EnumCharacterState.Biking)
                {
                    _player.lastAudioEvent3.VoidLaterCoroutine(true);
                    _player.lastAudioEvent3 = null;
                }
                else if (current.normalizedTime + animatorInfo.normalizedTransitionTime > 0.95f)
                {
                    _player.lastAudioEvent3.VoidLaterCoroutine(true);
                    _player.lastAudioEvent3 = null;
                }
            }

            // Called on every frame in which a qualifying transition is found.
            _player.TryGroundLeap(true);
        }
    }

    public override void FSMStyleExit()
    {
        _player.canCastShadow = false;

        // Restores the slope limit cached at Init. The two offsets below are reset to fixed
        // values.
        _player.colliderExpanded.slopeLimit = _originalSlopeLimit;
        _player.colliderExpanded.heightDifference = 0.05f;
        _player.colliderExpanded.offsetAtGround = 0.25f;
    }
}
