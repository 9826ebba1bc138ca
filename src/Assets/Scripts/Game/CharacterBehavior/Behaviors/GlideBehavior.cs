/*
 * Runs the glide state for a Player. Init caches the main camera and weather manager found by
 * scene path, precomputes inAirMoveSpeedModified, and sets a flag on the Fall state's
 * BoxColliderOverride that OnDestroy clears. Enter plays the glide sound, disables ground
 * handling, pauses stamina and locks the hands. Each update ends gliding when the player is
 * grounded, steers the body toward the camera heading, and adds wind and sink forces while the
 * player tries to move. It spawns the tiered pooled sail cloth once the animation passes the
 * configured time. Exit despawns the cloth and restores several flags that Enter changed.
 */
using UnityEngine;
using Kit;
using PoolNames;

public class GlideBehavior : FSMBehavior
{
    [Tooltip("The maximum speed you can move, going forward. sides and reverse will be half of this.")]
    public float inAirMoveSpeed;
    // [HideInInspector] because we are changing this value in script sometimes.
    [HideInInspector]
    public float inAirMoveSpeedModified;
    [Tooltip("The maximum speed you can turn when going full turn speed magnitude")]
    public float turnSpeed;
    [Tooltip("The lowest the turn speed will go with scaling.")]
    public float minPossibleTurnSpeed;
    [Tooltip("At what magnitude do we hit our full turn speed potential")]
    public float fullTurnSpeedMagnitude;
    [Tooltip("How fast to change the amount of turn speed")]
    public float turnSpeedChangeSpeed;
    public float glideDashMultiplier;
    public float counteractGravity;
    [Tooltip("x = min wind main, y = max wind main, z = min force, w = max force")]
    public Vector4 windSettings;
    /// <summary>
    /// Scales the downward velocity removed each frame while moving slower than 18.
    /// </summary>
    public float _windResist;

    [Tooltip("The array of different tiers of sail cloth")]
    public PoolNames.PoolManagerObj[] sailCloths;
    [Tooltip("The name of attachment point we can find on character component. If we don't use this then we will just use animator for position and rotation")]
    public string sailClothAttachmentPoint;
    [Range(0, 1)]
    [Tooltip("When we want to call this. The time is in %. 0.5 means will call when the animation is half way")]
    public float sailClothSpawnNormalizedTime;

    public bool togglePitchRollAndCurves;
    [Tooltip("When turning the amount the player rolls into a turn")]
    public float rollAmount;
    [Tooltip("Based on speed the max the player will pitch forward")]
    public float pitchAmount;
    [Tooltip("The max speed the player needs to move forward for max pitch amount")]
    public float pitchMaxVelocity;
    public AnimationCurve startForceYCurve;
    public AnimationCurve velocityInfluence;
    /// <summary>
    /// Set on entry to the value of startForceYCurve's last key, but only when velocity points
    /// mostly forward.
    /// </summary>
    public float _startForceTimer;

    [Tooltip("The animator float used in the glide blend tree")]
    public string animatorGlideLeanFloat;
    [Tooltip("The higher this number the faster the left and right glide leans will be blended to")]
    public float glideLeanAnimatorSpeed;

    public Transform _spawnedSailCloth;

    public Player m_player;
    public Transform _mainCamera;
    public WeatherManager _weatherManager;
    public float _scaledTurnSpeed;
    /// <summary>
    /// Index into sailCloths. Spawn and DespawnSailCloth both use it, so it must not change while a
    /// cloth is out, or the despawn goes to a different pool.
    /// </summary>
    public int _sailClothTier;
    public UIManager _uiManager;

    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);

        // Both lookups run once, by hierarchy path. If either object is missing, GetComponent is
        // called on null and Init throws.
        _mainCamera = GameObject.Find("Main Cameras/Main Camera").GetComponent<Transform>();
        _weatherManager = GameObject.Find("_Managers/Weather").GetComponent<WeatherManager>();

        m_player = (Player)inCharacter;
        _uiManager = UIManager.Instance;

        UnityEngine.AssertHelper.AssertOnlyLog(sailClothAttachmentPoint != "", "You didn't assign an attachment point! this is bad yo.", "Alex");

        // Computed once here. For example, a multiplier of 1.5 and a speed of 10 give 15. Later
        // changes to either field are not reflected unless the value is set again.
        inAirMoveSpeedModified = glideDashMultiplier * inAirMoveSpeed;

        // The EnumCharacterState value is used directly as an index into the player's behavior
        // array.
        var fallState = m_player.fsmBehavior[(int)EnumCharacterState.Fall];

        if (fallState.TryGetComponent<BoxColliderOverride>(out var fallBoxColliederOverride))
        {
            fallBoxColliederOverride._ignoreDoubleLock = true;
        }
    }

    /// <summary>
    /// Undoes the flag that Init set on the Fall state. It relies on m_player having been assigned
    /// by Init.
    /// </summary>
    public void OnDestroy()
    {
        var fallState = m_player.fsmBehavior[(int)EnumCharacterState.Fall];

        if (fallState.TryGetComponent<BoxColliderOverride>(out var fallBoxColliederOverride))
        {
            fallBoxColliederOverride._ignoreDoubleLock = false;
        }
    }

    /// <summary>
    /// The tier is the passive's effect value minus one, used as a zero-based sailCloths index, so
    /// a value of 1 selects sailCloths[0]. The glide crosshair is updated to the same tier.
    /// </summary>
    public void PassiveOnPostUpdate(PassiveSystem inPassiveSystem)
    {
        // Get sail cloth tier.
        _sailClothTier = inPassiveSystem.GetPassive(1).effectData[2] - 1;

        _uiManager.glidingCrosshair.SetTier(_sailClothTier);
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        UnityEngine.AssertHelper.AssertOnlyLog(MASTER_AUDIO_BRIDGE.instance);
        MASTER_AUDIO_BRIDGE.instance.PlaySound(PoolNames.MasterAudioSound.GlideStart60);

        // A threshold of 0.25 accepts velocity within about 75.5 degrees of forward. Zero velocity
        // normalizes to zero, so the dot is 0 and no start force is set.
        var velocityDot = Vector3.Dot(m_player.cachedVelocity.normalized, m_player.characterCore.forward);

        if (velocityDot > 0.25f)
        {
            // Reads the last key, at index length minus 1. A curve with no keys would make the
            // index -1 and throw.
            _startForceTimer = startForceYCurve.keys[startForceYCurve.length - 1].value;
        }

        m_player.wallSpeedBoost = true;

        m_player.enableGroundHandling = false;
        m_player.enableMomentumFall = false;

        m_player.SetIgnoreAndLockHandEffector();

        m_player.invalidateClimbWhenReaching = false;

        m_player.layoutDetail.enableHeadEffectorGroup = false;
        m_player.layoutDetail.enableHeadDirectionWeight = false;

        m_player.m_animator.SetFloat(AnimatorParameters.standToGrabbedTransitionSpeed, 0.1f);

        m_player.glidingDetail.ResetGliding();

        m_player.rigidbodyExpanded.PauseStamina();

        m_player.timeInFall = 0;

        m_player.windOverrideOrigin = null;
        m_player.clothInertiaMult = 2;

        // Passes a smaller value when the glide starts on the ground than when it starts in the
        // air.
        m_player.SetIgnoreFootEffector(m_player.colliderExpanded.IsOnGround() ? 0.1f : 1000f);

        m_player.effectorPosers[0].forceFeetPlanting = true;
    }

    public override void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // While failSafeTime is running, touching the ground stops all movement and ends the
        // glide.
        if (m_player.failSafeTime > 0f && m_player.colliderExpanded.IsOnGround())
        {
            m_player.movementHandler.maximumMagnitude = 0;
            m_player.targetVelocity = Vector3.zero;
            m_player.velocity = Vector3.zero;
            m_player.TryUngliding();
        }

        // After the fail-safe expires, the step offset is restored and a move magnitude of up to 6
        // is allowed. The next check runs later, so missing input or wall contact still zeroes the
        // magnitude.
        if (m_player.failSafeTime <= 0)
        {
            m_player.characterController.stepOffset = 0.45f;
            m_player.movementHandler.maximumMagnitude = 6f;
        }

        if (m_player.GetIsTryingToMove() == false || m_player.IsOnWall())
        {
            m_player.movementHandler.maximumMagnitude = 0f;
        }

        // The flag is cleared on every frame right after this check, so it only ends the glide if
        // it was set and the player is grounded on the same frame.
        if (m_player.jumpFlippedMissionPass && m_player.colliderExpanded.IsOnGround())
        {
            m_player.TryUngliding();
        }

        m_player.jumpFlippedMissionPass = false;

        if (m_player.GetIsTryingToMove())
        {
            var cameraForward = _mainCamera.transform.forward;
            var bodyForward = m_player.transform.forward;
            var bodyUp = m_player.transform.up;

            // Removes the camera forward's component along body up, leaving a heading in the
            // body's horizontal plane.
            cameraForward -= Vector3.Project(cameraForward, bodyUp);

            // This is proportional steering. For example, a 30-degree offset with turnSpeed 2 and
            // a deltaTime of 0.02 turns 1.2 degrees this frame. The step shrinks as the body
            // aligns with the camera.
            var turnSpeedDelta = Vector3.SignedAngle(bodyForward, cameraForward, bodyUp) * turnSpeed * Time.deltaTime;

            // Pre-multiplying applies the turn about the body's up axis on top of the current
            // rotation.
            m_player.transform.rotation = Quaternion.AngleAxis(turnSpeedDelta, bodyUp) * m_player.transform.rotation;

            // Follow along with the new forward vectors to keep the direction vector based on input
            m_player.m_movementDetail.lastDirectionVector = m_player.characterCore.forward;
            m_player.m_movementDetail.localSpaceHeadingDirection = Vector3.zero;

            m_player.SetInputAxisLocalDirection(Vector3.zero);

            // Wind affect
            if (m_player.failSafeTime <= 0f)
            {
                // Add Wind affect
                float dot = Vector3.Dot(m_player.movementHandler.velocity.normalized, m_player.characterCore.forward);
                // The push along forward is scaled by how aligned velocity already is with
                // forward, so a negative dot pushes backward. Its size is the wind force times
                // speed, clamped to windSettings.z..w. For example, force 0.5 at speed 10 gives 5
                // before clamping.
                m_player.movementHandler.velocity += m_player.characterCore.forward * dot *
                    Mathf.Clamp(_weatherManager.currentForceApplied * m_player.movementHandler.velocity.magnitude, windSettings.z, windSettings.w) * Time.deltaTime;

                // Increase rate of fall when not moving forward.
                if (m_player.movementHandler.velocity.magnitude < 18f)
                {
                    // Absolute vertical share of the velocity direction. At zero speed it is 0, so
                    // no sink is applied.
                    float momentum = Mathf.Abs(Vector3.Dot(m_player.movementHandler.velocity.normalized, Vector3.up));

                    if (momentum > 0)
                    {
                        // Sink grows as speed drops. At speed 9 the decay is 0.5, so half of
                        // momentum times _windResist times deltaTime is removed upward. At speed
                        // 18 or more, this block is skipped.
                        float decay = Mathf.InverseLerp(0f, 18f, m_player.movementHandler.velocity.magnitude);
                        m_player.rigidbodyExpanded.groundSpeed = m_player.movementHandler.velocity.magnitude;

                        m_player.movementHandler.velocity -= Vector3.up * momentum * (1f - decay) * _windResist * Time.deltaTime;
                    }
                }
            }
        }

        // Spawn the sail cloth
        if (!_spawnedSailCloth && stateInfo.normalizedTime >= sailClothSpawnNormalizedTime)
        {
            m_player.stateTime += Time.deltaTime;

            // Spawn in Sail cloth.
            _spawnedSailCloth = sailCloths[_sailClothTier].Spawn(m_player.cloakAttachBone).transform;

            // Fixed local pose relative to cloakAttachBone, the parent the cloth was spawned
            // under.
            _spawnedSailCloth.localPosition = new Vector3(0.5f, -0.96f, -20.8f);
            _spawnedSailCloth.localEulerAngles = new Vector3(-77, 0, 0);

            Cloth[] clothes = _spawnedSailCloth.GetComponentsInChildren<Cloth>();

            foreach (Cloth cloth in clothes)
            {
                cloth.useTethers = false;
                cloth.enabled = false;
                cloth.enabled = true;
            }
        }
    }

    /// <summary>
    /// Clearing the reference makes a second call do nothing, and it lets FSMStyleUpdate spawn a
    /// new cloth on the next entry.
    /// </summary>
    public void DespawnSailCloth()
    {
        if (_spawnedSailCloth != null)
        {
            sailCloths[_sailClothTier].Despawn(_spawnedSailCloth);
            _spawnedSailCloth = null;
        }
    }

    public override void FSMStyleExit()
    {
        m_player.stateTime = 0f;

        // Exit clears foot planting, unlocks the hands, restores the transition speed and unpauses
        // stamina. Ground handling, wallSpeedBoost and clothInertiaMult are left as Enter set
        // them.
        m_player.effectorPosers[0].forceFeetPlanting = false;

        m_player.TryUnforceCharacterHeight();

        DespawnSailCloth();

        m_player.invalidateClimbWhenReaching = true;
        m_player.enableMomentumFall = true;

        // Set the look at height to a lower value because the player is hanging
        m_player.layoutDetail.enableHeadEffectorGroup = true;
        m_player.layoutDetail.enableHeadDirectionWeight = false;

        m_player.LeftHandTargetDetail = new EffectorAction.TargetDetail();
        m_player.rightHandTargetDetail = new EffectorAction.TargetDetail();

        m_player.m_animator.SetFloat(AnimatorParameters.standToGrabbedTransitionSpeed, 1f);

        m_player.SetIgnoreAndLockHandEffector(false, false);

        m_player.rigidbodyExpanded.UnpauseStamina();
    }
}
