/*
 * Handles catching a climb surface mid-fall. Entry binds animation-curve readers for both hands,
 * locks hand effectors and collider height, computes the hand targets, records the last hand
 * attach point and calls a KillCollisionReceiver's onCatch on the attach point. Each update pushes
 * the stored hand targets to the player and, when lerped fall velocity is enabled, steers velocity
 * toward the attach point with a shrinking magnitude. It also weights hand IK from the curves, and
 * from the third frame after the catch it recomputes the targets. Exit undoes the locks, clears
 * the targets, restores ground and fall flags and plays the catch sound.
 */
using Kit;
using UnityEngine;
using UnityEngine.Events;

public class FallCatchBehavior : FSMBehavior
{
    /// <summary>
    /// Selects the reference direction in UpdateHandNewTarget. Front and PullUp keep the default
    /// local backward direction; Right, Left and Back replace it.
    /// </summary>
    public enum FallCatchDirection
    {
        Front, Right, Left, Back, PullUp
    }
    [Tooltip("Curves ID we want to apply to left hand effector from ground leap to climb")]
    public string m_LeftHandCurveID;
    [Tooltip("Curves ID we want to apply to right hand effector from ground leap to climb")]
    public string m_RightHandCurveID;
    [Tooltip("The bigger number mean the player will slow down slower. The smaller number will make it looks like the player stop in mid air.")]
    public float slowDownFactor;
    /// <summary>
    /// Divided by the current leave magnitude to give the stamina value of each DoMove call.
    /// </summary>
    public float maxStaminaDrain;

    /// <summary>
    /// End value of the slowdown curve, scaled by 1 / slowDownFactor.
    /// </summary>
    public float maxMagnitude;

    [Tooltip("The small amount of time we want to ignore climb release after just finish FallCatch and climb. So we don't accidentlly release")]
    public float ignoreReleaseClimb;
    [Tooltip("What's the minimum fall time to start pendulum after we fall catch")]
    public float minFallTimePendulum;
    [Tooltip("What's the maximum fall time to pendulum 0.2 second after we fall catch")]
    public float maxFallTimePendulum;
    [Tooltip("If we fall catch on dynamic object then how much of pendulum time we want to add. But this will not go over total 0.2 second pendulum time")]
    public float addPendulumOnDynamic;

    public PoolNames.MasterAudioSound fallCatchSound;

    /// <summary>
    /// The direction and the hand targets only have setters and are filled in from outside before
    /// or during the state.
    /// </summary>
    public FallCatchDirection CatchDirection
    {
        set => _catachDirection = value;
    }

    public FallCatchDirection _catachDirection;
    public EffectorAction.TargetDetail LeftHandTarget
    {
        set => _leftHandTarget = value;
    }

    public EffectorAction.TargetDetail RightHandTarget
    {
        set => _rightHandTarget = value;
    }

    public EffectorAction.TargetDetail _leftHandTarget;
    public EffectorAction.TargetDetail _rightHandTarget;
    public Player m_player;
    public EffectorCurve m_leftHandCurve;
    public EffectorCurve m_rightHandCurve;

    /// <summary>
    /// Recorded on entry; the lerped velocity steers toward this point.
    /// </summary>
    public Vector3 _lastHandAttachPosition;
    /// <summary>
    /// Starting speed of the lerped leave velocity; it is overwritten when a target refresh hits a
    /// surface.
    /// </summary>
    public float _handMoveSpeed;
    public float _handCurveTime;

    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);

        m_player = inCharacter as Player;

        // Each Init call adds one AnimCurveCollect component per hand to this GameObject.
        m_leftHandCurve = new EffectorCurve(gameObject.AddComponent<AnimCurveCollect>(), m_LeftHandCurveID);
        m_rightHandCurve = new EffectorCurve(gameObject.AddComponent<AnimCurveCollect>(), m_RightHandCurveID);
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The curve readers are bound to the current animator on every entry, not only in Init.
        m_leftHandCurve.animCurveCollect.Setup(animator, m_LeftHandCurveID);
        m_rightHandCurve.animCurveCollect.Setup(animator, m_RightHandCurveID);

        m_player.SetIgnoreAndLockHandEffector();

        // The height lock set here is released by SetHeightLock(false) in FSMStyleExit.
        m_player.colliderExpanded.SetHeightLock(true, 6);

        UpdateHandNewTarget();

        _lastHandAttachPosition = m_player.GetLastHandAttachPosition();
        // Starting speed is 80% of the distance to the last attach point; for example, 5 units
        // away gives 4. This replaces any value UpdateHandNewTarget just set from its raycast.
        _handMoveSpeed = Vector3.Distance(m_player.transform.position, _lastHandAttachPosition) * 0.8f;
        _handCurveTime = 0; // Time for how long we have been leaping. This needs to have TimeScale affect it, so it can't be the animator normalized time

        m_player.enableGroundHandling = false;
        m_player.turnOffVelocitySmoothing = true;

        m_player.canEnucySound = true;

        var attachPoint = m_player.GetClimbingAttachPoint();

        // If the attach point carries a KillCollisionReceiver with an onCatch callback, the
        // callback is invoked with the player.
        if (attachPoint)
        {
            var killCollisionReceiver = attachPoint.GetComponent<KillCollisionReceiver>();

            if (killCollisionReceiver && killCollisionReceiver.onCatch != null)
                killCollisionReceiver.onCatch(m_player);
        }

        m_player.layoutDetail.enableHeadEffectorGroup = false;
        m_player.layoutDetail.enableHeadDirectionWeight = false;

        m_player.SetIgnoreFootEffector(1000f);
    }

    public override void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The stored targets are reapplied every frame, so any target refresh reaches the player
        // on the next update.
        m_player.LeftHandTargetDetail = _leftHandTarget;
        m_player.rightHandTargetDetail = _rightHandTarget;

        var leftHandAnimCurvesValue = m_leftHandCurve.animCurveCollect.tagValue;
        var rightHandAnimCurvesValue = m_rightHandCurve.animCurveCollect.tagValue;

        if (m_player.enableLerpFallVelocity)
        {
            // This clock uses scaled delta time. The direction blends from the character's forward
            // to the attach point and is fully on the attach point once the clock reaches 1,
            // because Lerp clamps t.
            _handCurveTime += Time.deltaTime;

            var to = _lastHandAttachPosition - m_player.transform.position;
           
            var leavingDirection = Vector3.Lerp(m_player.characterCore.forward, to.normalized, _handCurveTime);
            
            // Linear curve from (0, 0) to (slowDownFactor, maxMagnitude / slowDownFactor). For
            // example, with factor 2, maxMagnitude 1 and a clock of 1, the curve gives 0.25, so
            // the magnitude keeps 75% of _handMoveSpeed. A curve value of 1 or more gives 0.
            var slowDownCurve = AnimationCurve.Linear(0f, 0f, slowDownFactor, (1 / slowDownFactor) * maxMagnitude);

            var magnitude = Mathf.Lerp(_handMoveSpeed, 0f, slowDownCurve.Evaluate(_handCurveTime));

            m_player.targetVelocity = leavingDirection * magnitude;
            
            StatChangeData staminaData = new StatChangeData();
            // A slower leave gives a larger value: drain 10 at magnitude 4 gives 2.5. A magnitude
            // of 0 uses the full drain instead of dividing by zero.
            staminaData.value = magnitude > 0f ? maxStaminaDrain / magnitude : maxStaminaDrain;
            
            m_player.rigidbodyExpanded.DoMove(m_player.velocity + m_player.targetVelocity, staminaData);
        }

        // Hand weights come from the cube of each hand's curve. A curve value of 0.5 gives a
        // rotation weight of 0.125 and a position weight of 0.875. Foot IK is zeroed.
        foreach (var effectorPoser in m_player.effectorPosers)
        {
            switch (effectorPoser.effectorTarget)
            {
                case AvatarIKGoal.LeftHand:
                    effectorPoser.positionWeight = 1 - Mathf.Pow(leftHandAnimCurvesValue, 3);
                    effectorPoser.rotationWeight = Mathf.Pow(leftHandAnimCurvesValue, 3);
                    break;
                case AvatarIKGoal.RightHand:
                    effectorPoser.positionWeight = 1 - Mathf.Pow(rightHandAnimCurvesValue, 3);
                    effectorPoser.rotationWeight = Mathf.Pow(rightHandAnimCurvesValue, 3);
                    break;
                case AvatarIKGoal.LeftFoot:
                    effectorPoser.positionWeight = 0;
                    effectorPoser.rotationWeight = 0;
                    break;
                case AvatarIKGoal.RightFoot:
                    effectorPoser.positionWeight = 0;
                    effectorPoser.rotationWeight = 0;
                    break;
            }
        }

        // The refresh is skipped while fewer than 3 frames have passed since fallCatchFrameCount,
        // so the first frames keep the targets computed on entry.
        if (Time.frameCount - m_player.fallCatchFrameCount < 3)
        {
            return;
        }

        UpdateHandNewTarget();
    }

    public override void FSMStyleExit()
    {
        var attachPoint = m_player.GetClimbingAttachPoint();

        if (attachPoint)
        {
            var killCollisionReceiver = attachPoint.GetComponent<KillCollisionReceiver>();

            // A set hasCollectedDirectAttach flag on the attach point's receiver is cleared on
            // exit.
            if (killCollisionReceiver && killCollisionReceiver.hasCollectedDirectAttach == true)
            {
                killCollisionReceiver.hasCollectedDirectAttach = false;
            }
        }

        m_player.SetIgnoreAndLockHandEffector(false, false);
        m_player.invalidateClimbWhenReaching = false;

        // Set the look at height to a lower value because the player is hanging
        m_player.layoutDetail.enableHeadEffectorGroup = true;
        m_player.layoutDetail.enableHeadDirectionWeight = false;

        // Restores the transition speed to 1; GrabbedBehavior raises it to 10 on its entry.
        m_player.m_animator.SetFloat(AnimatorParameters.standToGrabbedTransitionSpeed, 1f);

        m_player.LeftHandTargetDetail = new EffectorAction.TargetDetail();
        m_player.rightHandTargetDetail = new EffectorAction.TargetDetail();

        if (m_player.movementHandler != null)
            m_player.movementHandler.enableLockXZ = false;

        m_player.colliderExpanded.SetHeightLock(false);

        m_player.enableGroundHandling = true;

        m_player.enableMomentumFall = true;

        m_player.m_forecast.DeleteEffect();

        m_player.timeInFall = 0;
        m_player.turnOffVelocitySmoothing = false;
        m_player.hasClimbedSideSwing = true;
        // Hands the configured grace time to the player, to be set when this state ends.
        m_player.ignoreReleaseClimb = ignoreReleaseClimb;
        fallCatchSound.Play();
        m_player.waitSnapToEffecotr = false;

        m_player.canEnucySound = false;
    }

    /// <summary>
    /// Picks a reference direction in this transform's space from _catachDirection and casts for a
    /// sticking point from the hand center within maxClimbDistance on climb terrain. It then
    /// rebuilds both hand targets from the climb offsets. Right, Left and Back also advance
    /// _handCurveTime by one frame's delta.
    /// </summary>
    public void UpdateHandNewTarget()
    {
        // Update the diection of this fall catch target
        var referenceDirection = transform.TransformDirection(new Vector3(0, 0, -1));
        var referenceUpDirection = transform.TransformDirection(new Vector3(0, 1, 0));

        var handCenterPosition = -1f;

        if (_catachDirection == FallCatchDirection.Right)
        {
            referenceDirection = transform.TransformDirection(new Vector3(-1, 0, 0));
            // A hand center position of 1 is used only for Right; every other direction uses -1.
            handCenterPosition = 1f;
            _handCurveTime += Time.deltaTime;
        }
        else if (_catachDirection == FallCatchDirection.Left)
        {
            referenceDirection = transform.TransformDirection(new Vector3(1, 0, 0));
            handCenterPosition = -1f;
            _handCurveTime += Time.deltaTime;
        }
        else if (_catachDirection == FallCatchDirection.Back)
        {
            referenceDirection = transform.TransformDirection(new Vector3(0, 0, 1));
            _handCurveTime += Time.deltaTime;
        }

        var handCenter = m_player.GetHandCenterForRetargetingOnHandTransformOnlyForAnimation(handCenterPosition);

        var leftHandCenter = m_player.GetHandCenterForRetargetingOnHandTransformOnlyForAnimation(-1).position;
        var rightHandCenter = m_player.GetHandCenterForRetargetingOnHandTransformOnlyForAnimation(1).position;
        var handCenterDistDotSqr = (leftHandCenter - rightHandCenter).OnlyXZ().sqrMagnitude;

        // Try to match the two hands
        EffectorAction.FindStickingPoint(
                handCenter.position,
                referenceDirection,
                referenceUpDirection,
                0,
                true,
                120,
                m_player.maxClimbDistance, // sphereCastSize
                0,
                LayerMasks.terrainClimb,
                true, //canClimbOnSelf
                out var rayCast,
                out var parent,
                out var parentHand
                );

        ClimbSurface.CreateCustomMiss(0.01f, direction: handCenter.rotation);

        // Update the new left hand target
        _leftHandTarget.hand = m_player.GetHandTargetForRetargetingOnHandTransform(
            AvatarIKGoal.LeftHand,
            m_player.climbLeftHandOriginal,
            m_player.defaultClimbYOffset,
            m_player.characterCore.up);

        // Only when the cast hit a transform: the left target takes the hit's terrain season, and
        // the move speed becomes the distance from the player to the hit point.
        if (rayCast.hit.transform != null)
        {
            _leftHandTarget.season = GameLayers.GetTerrainSeason(rayCast.hit);
            _handMoveSpeed = Vector3.Distance(m_player.transform.position, rayCast.hit.point);
        }

        _leftHandTarget.referenceHand = handCenter;

        // Update the new right hand target
        _rightHandTarget.hand = m_player.GetHandTargetForRetargetingOnHandTransform(
            AvatarIKGoal.RightHand,
            m_player.climbRightHandOriginal,
            m_player.defaultClimbYOffset,
            m_player.characterCore.up);
        _rightHandTarget.referenceHand = handCenter;

        _rightHandTarget.raycastHit.normal.x -= 60 * m_player.handAngleAdjustment;
        _leftHandTarget.raycastHit.normal.x -= 60 * m_player.handAngleAdjustment;

        // Only the right target takes the new raycast and parent; both targets share the new
        // parentHand.
        _rightHandTarget.temporaryReferenceHand = null;
        _rightHandTarget.raycastHit = rayCast;
        _rightHandTarget.parent = parent;

        _rightHandTarget.parentHand = parentHand;
        _leftHandTarget.parentHand = parentHand;
    }
}
