using RootMotion.FinalIK;
using TalneRex.Utility;
using UnityEngine;

public partial class PullUpBehavior : FSMBehavior
{
    [Tooltip("Curves ID we want to apply to left hand effector while the character is pulling up")]
    public string m_LeftHandCurveID;
    [Tooltip("Curves ID we want to apply to right hand effector while the character is pulling up")]
    public string m_RightHandCurveID;
    [Tooltip("Curves ID we want to apply to transform effector while the character is pulling up")]
    public string m_TransformCurveID;
    [Tooltip("Curves ID we want to apply to left foot effector while the character is pulling up")]
    public string m_LeftFootCurveID;
    [Tooltip("Curves ID we want to apply to right foot effector while the character is pulling up")]
    public string m_RightFootCurveID;

    [Tooltip("When we actual click to pull up or hop over from ground. We also want to turn left and right a little bit to check pull up or hop over")]
    public float extraSideCheckAngle;

    [Tooltip("The pull up left hand original offset from top of body. Negative z mean the character can reach behind.")]
    public Vector3 pullUpLeftHandOffset;
    [Tooltip("The pull up right hand original offset from top of body. Negative z mean the character can reach behind.")]
    public Vector3 pullUpRightHandOffset;
    public float pullUpCapsuleExtend;

    [Tooltip("This distance from top of body to ledge we want to check to pull up when we stand on ground not climb")]
    public float pullUpFromStand;

    [Tooltip("This distance from top of body to ledge we want to check to pull up when we climb leap")]
    public float pullUpFromClimbLeap;

    [Tooltip("When we check for pull up from climb, this is the distance between player position and cast down target. The small means we can cast down more to closer to player position")]
    public float pullUpCastReachFromClimb;

    [Tooltip("When we check for pull up from ground, this is the distance between player position and cast down target. The small means we can cast down more to closer to player position, but it might make it look strange")]
    public float pullUpCastReachFromGround;

    [Tooltip("Once we find the hands target ledge. If the distance between target hand and current player position is bigger than this, then we will use climb leap instead of ledge hang animation")]
    public float targetDistanceToUseClimbLeap;

    [Tooltip("Once we find the hands target ledge. If the distance between target hand and ground is smaller than this, then we will not hop over nor pull up")]
    public float hopOverMinDistanceFromGround;

    [Tooltip("Once we find the hands target ledge. If the distance between target hand and ground is bigger than this, then we will do climb ledge then pull up")]
    public float hopOverMaxDistanceFromGround;

    [Tooltip("If the angle between joystick direction and hop over direction is smaller than this, then we are trying to auto hop over without click climb")]
    public float autoHopOverFaceAngle;

    [Tooltip("How long we need to continue within autoHopOverFaceAngle to actually hop over without click climb. If is 0, it will means we just touch the wall and will hop over right away")]
    public float autoHopOverContinueTime;

    [Tooltip("When the angle between up and the joystick direction less than this we consider is pulling up")]
    public float pullupJoystickUpAngle;

    [Tooltip("The maximum degree between WorldUp and top surface normal to check if is valid to Pull Up and flat enough for dynamic/moving object. 0 is completely flat.")]
    public float dynamicPullUpMaxFlatAngle;

    [MinMaxRange(0, 180)]
    [Tooltip("The degree between wall and top surface normal to check if is valid to pull up for dynamic/moving object. 0 means both sruface are the same angle.")]
    public MinMaxRange dynamicPullUpWallAngle;

    [Tooltip("The maximum degree between WorldUp and top surface normal to check if is valid to pull up and flat enough for static/environment object. 0 is completely flat.")]
    public float staticPullUpMaxFlatAngle;

    [MinMaxRange(0, 180)]
    [Tooltip("The degree between wall and top surface normal to check if is valid to pull up for static/environment object. 0 means both sruface are the same angle.")]
    public MinMaxRange staticPullUpWallAngle;

    public PoolNames.MasterAudioSound pullUpSound;

    [Tooltip("Delay the NoControlSlide after pull up, so the player doesn't pull up and immediately slide down.")]
    public float delayNoControlSlideOnFinish;

    public int LastAutoHopOverFrame
    {
        set => _lastAutoHopOverFrame = value;
    }

    public int _lastAutoHopOverFrame;
    public float _totalAutoHopOverTime;

    public enum Source
    {
        Ground,
        Climb,
        ClimbLeap
    }

    public ClimbBehavior m_climbBehavior;
    public Player _player;
    public LedgeHangBehavior m_ledgeHangBehavior;

    public EffectorAction.TargetDetail _cacheLeftHand;
    public EffectorAction.TargetDetail _cacheRightHand;

    public EffectorCurve m_leftHandCurve;
    public EffectorCurve m_rightHandCurve;
    public EffectorCurve m_transformCurve;
    public EffectorCurve m_leftFootCurve;
    public EffectorCurve m_rightFootCurve;

    public EffectorCurve.WeightCurve _pullUpOffsetZ;
    public EffectorCurve.WeightCurve _pullUpOffsetX;
    public EffectorCurve.WeightCurve _pullUpWorldUpOffset;

    public Keyframe _pullUpOffsetZLastKey;

    public Keyframe _pullUpOffsetXLastKey;
    public Keyframe _pullUpWorldUpOffsetLastKey;

    public float _pullUpZInto;

    public float _pullUpJoyStickUpCos;

    public float _dynamicPullUpMaxFlatCos;
    public float _staticPullUpMaxFlatCos;
    public float _staticPullUpMaxFlatTan;

    public Vector2 _dynamicPullUpWallCos;
    public Vector2 _staticPullUpWallCos;

    public bool _checkPullinginUp;

    public bool _cancelPullUp;

    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);
        _player = (Player)inCharacter;
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _player.SetAnimatorInfo(Player.AnimatorInfo.PullingUp);
        _player.PausePhysics();
        _player.extendedTimeScaleCharacter = true;
        _player.locomotion.applyRootMotionRotation = true;
        _player.climbGrounded = false;
        _player.ResetNonClimbRayHit();

        if (_player.swingController.IsBusy)
        {
            _player.swingController.Stop();
        }

        if (m_climbBehavior == null)
        {
            m_climbBehavior = _player.locomotion.GetStateMachineBehaviour<ClimbBehavior>();
        }

        if (m_ledgeHangBehavior == null)
        {
            m_ledgeHangBehavior = _player.locomotion.GetStateMachineBehaviour<LedgeHangBehavior>();
        }

        AnimationCurve leftHandX = animator.GetSubCurve(m_LeftHandCurveID, "LeftHandEffector.PositionOffset.x");
        AnimationCurve leftHandY = animator.GetSubCurve(m_LeftHandCurveID, "LeftHandEffector.PositionOffset.y");
        AnimationCurve leftHandZ = animator.GetSubCurve(m_LeftHandCurveID, "LeftHandEffector.PositionOffset.z");

        AnimationCurve rightHandX = animator.GetSubCurve(m_RightHandCurveID, "RightHandEffector.PositionOffset.x");
        AnimationCurve rightHandY = animator.GetSubCurve(m_RightHandCurveID, "RightHandEffector.PositionOffset.y");
        AnimationCurve rightHandZ = animator.GetSubCurve(m_RightHandCurveID, "RightHandEffector.PositionOffset.z");

        AnimationCurve transformX = animator.GetSubCurve(m_TransformCurveID, "TransformCurve.PositionOffset.x");
        AnimationCurve transformY = animator.GetSubCurve(m_TransformCurveID, "TransformCurve.PositionOffset.y");
        AnimationCurve transformZ = animator.GetSubCurve(m_TransformCurveID, "TransformCurve.PositionOffset.z");

        AnimationCurve leftFootX = animator.GetSubCurve(m_LeftFootCurveID, "LeftFootEffector.PositionOffset.x");
        AnimationCurve leftFootY = animator.GetSubCurve(m_LeftFootCurveID, "LeftFootEffector.PositionOffset.y");
        AnimationCurve leftFootZ = animator.GetSubCurve(m_LeftFootCurveID, "LeftFootEffector.PositionOffset.z");

        AnimationCurve rightFootX = animator.GetSubCurve(m_RightFootCurveID, "RightFootEffector.PositionOffset.x");
        AnimationCurve rightFootY = animator.GetSubCurve(m_RightFootCurveID, "RightFootEffector.PositionOffset.y");
        AnimationCurve rightFootZ = animator.GetSubCurve(m_RightFootCurveID, "RightFootEffector.PositionOffset.z");

        m_leftHandCurve = new EffectorCurve(FullBodyBipedEffector.LeftHand, leftHandX, leftHandY, leftHandZ);
        m_rightHandCurve = new EffectorCurve(FullBodyBipedEffector.RightHand, rightHandX, rightHandY, rightHandZ);
        m_transformCurve = new EffectorCurve(FullBodyBipedEffector.Body, transformX, transformY, transformZ);
        m_leftFootCurve = new EffectorCurve(FullBodyBipedEffector.LeftFoot, leftFootX, leftFootY, leftFootZ);
        m_rightFootCurve = new EffectorCurve(FullBodyBipedEffector.RightFoot, rightFootX, rightFootY, rightFootZ);

        _pullUpOffsetZ = new EffectorCurve.WeightCurve(m_transformCurve.positionOffset.z, 0f, 1f);
        _pullUpOffsetX = new EffectorCurve.WeightCurve(m_transformCurve.positionOffset.x, 0f, 1f);
        _pullUpWorldUpOffset = new EffectorCurve.WeightCurve(m_transformCurve.positionOffset.y, 0f, 1f);

        var keyframes = m_transformCurve.positionOffset.z.animationCurve.keys;
        _pullUpOffsetZLastKey = keyframes[keyframes.Length - 1];

        keyframes = m_transformCurve.positionOffset.x.animationCurve.keys;
        _pullUpOffsetXLastKey = keyframes[keyframes.Length - 1];

        keyframes = m_transformCurve.positionOffset.y.animationCurve.keys;
        _pullUpWorldUpOffsetLastKey = keyframes[keyframes.Length - 1];

        _cacheLeftHand = new EffectorAction.TargetDetail();
        _cacheRightHand = new EffectorAction.TargetDetail();

        _cancelPullUp = false;
    }

    public bool GetClimbEndTransform(out Vector3 outPoint, out Quaternion outRotation)
    {
        var leftHandPos = _cacheLeftHand.raycastHit.point + (-_cacheLeftHand.direction * pullUpLeftHandOffset.z);

        m_ledgeHangBehavior.FindEndTransform(_player.capsuleExtendHeightCharacteRadius,
            _player.bodyPosition,
            leftHandPos,
            _player.lookRotation,
            _cacheLeftHand.raycastHit,
            out outPoint,
            out outRotation,
            _player.DebugToggles.MasterToggle && _player.DebugToggles.PullUp && _player.DebugToggles.ShowDebugPosition);

        return true;
    }

    public override void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_checkPullinginUp || _player.checkMoveAnimatorSpeed || stateInfo.normalizedTime <= 0.05f)
        {
#if UNITY_EDITOR
            if (_player.DebugToggles.MasterToggle && _player.DebugToggles.AutoPull && _player.DebugToggles.ShowDebugText)
            {
                debugText.enabled = true;
            }
            else
#endif
            {
                debugText.enabled = false;
            }

            if (_cancelPullUp || !TryPullUp(false, true, _player.realObjectRoot.rotation, Source.Climb))
            {
                m_ledgeHangBehavior.SetToClimbState(_player.bodyRotation);
            }
            else
            {
                _checkPullinginUp = false;
                _player.TransitionAnimState("PullUp.PullUp");
            }
        }
    }

    public bool IsJoyStickPullingUp(Vector2 inCameraJoyStickDir)
    {
        bool joyStickUpZero = Mathf.Approximately(inCameraJoyStickDir.y, 0f);
        bool joyStickPullUp = (joyStickUpZero && Vector2.Dot(inCameraJoyStickDir, _player.locomotion.inputMoveDirection) >= _pullUpJoyStickUpCos)
            || (!joyStickUpZero && Mathf.Abs(inCameraJoyStickDir.x / inCameraJoyStickDir.y) <= Mathf.Tan(pullupJoystickUpAngle * Mathf.Deg2Rad));
        return joyStickPullUp;
    }

    public bool TryPullUp(bool inTestOnly, bool inHasFailMotion, Quaternion inBodyRotation, Source inSource)
    {
        var offsetBack = new Vector3(0, 0, -0.4f);

        if (InternalTryPullUp(inTestOnly, inHasFailMotion, inSource,
            _player.bodyPosition + offsetBack,
            pullUpLeftHandOffset + offsetBack,
            pullUpRightHandOffset + offsetBack,
            _player.capsuleExtendVector,
            inBodyRotation, inBodyRotation))
        {
            _checkPullinginUp = true;
            _cancelPullUp = false;
            _player.evenNotGrounded = true;
            return true;
        }

        if (!inTestOnly && inHasFailMotion)
        {
            m_ledgeHangBehavior.SetToClimbState(_player.bodyRotation);
        }

        return false;
    }

    /// <returns>Is this pullup valid?</returns>
    public bool InternalTryPullUp(bool inTestOnly, bool inHasFailMotion,
        Source inSource,
        Vector3 inBodyPosition,
        Vector3 inLeftStartOffset, Vector3 inRightStartOffset,
        Vector3 inCapsuleExtend,
        Quaternion inBodyRotation, Quaternion inTargetBodyRotation)
    {
        var leftHandStart = inBodyPosition + (inBodyRotation * inLeftStartOffset);
        var rightHandStart = inBodyPosition + (inBodyRotation * inRightStartOffset);

        if (!m_ledgeHangBehavior.AbleToStartLedgeHang(inBodyPosition, leftHandStart, inBodyRotation,
            inCapsuleExtend, _cacheLeftHand,
            !inTestOnly && _player.DebugToggles.MasterToggle && _player.DebugToggles.PullUp))
        {
            if (!inTestOnly && inHasFailMotion)
            {
                m_ledgeHangBehavior.SetToClimbState(inBodyRotation);
            }

            return false;
        }

        Vector3 hitPos = _cacheLeftHand.raycastHit.point + (-_cacheLeftHand.direction * inLeftStartOffset.z);
        float handMatchPositionLength = (hitPos - inBodyPosition).magnitude;

        // too far to hang, might need hop over or climb/pull up
        if (hitPos.y - inBodyPosition.y > targetDistanceToUseClimbLeap)
        {
            if (!inTestOnly)
            {
                m_ledgeHangBehavior.SetToClimbState(inBodyRotation);
            }

            return false;
        }

        float hopOverDistanceFromGround = Mathf.Min(_cacheLeftHand.raycastHit.distance, _cacheRightHand.raycastHit.distance);
        if (hopOverDistanceFromGround <= hopOverMinDistanceFromGround)
        {
            // is too close for hop over and pull up, most likely climbable
            if (!inTestOnly)
            {
                m_ledgeHangBehavior.SetToClimbState(inBodyRotation);
            }

            return false;
        }

        if (hopOverDistanceFromGround >= hopOverMaxDistanceFromGround) // the distance between ledage and ground is too far, mostly likely not hop over but after hang maybe
        {
            float hopOverDiffAngle = Vector3.Angle(_player.joystickCameraDirection, hitPos - _player.bodyPosition);
            if (hopOverDiffAngle < autoHopOverFaceAngle)
            {
                if (!inTestOnly && _lastAutoHopOverFrame > 0 && Time.frameCount - _lastAutoHopOverFrame <= 1)
                {
                    if (_totalAutoHopOverTime >= autoHopOverContinueTime)
                    {
                        _totalAutoHopOverTime = 0f;

                        m_ledgeHangBehavior.SetToClimbState(inBodyRotation);

                        return false;
                    }
                    _totalAutoHopOverTime += Time.deltaTime;
                }
            }
            else
            {
                _totalAutoHopOverTime = 0f;
            }

            // is too far for hop over, just go for climb
            if (!inTestOnly)
            {
                m_ledgeHangBehavior.SetToClimbState(inBodyRotation);
            }

            return false;
        }

        // testing pull up area, will use raycast ledge hits to cast down a box to see if there're enough room

        Vector3 finalSwipeResult;
        CollisionFlags outFlag;
        if (!EnoughPullUpRoom(inTestOnly, inTargetBodyRotation, inBodyPosition, leftHandStart, rightHandStart, out finalSwipeResult, out outFlag))
        {
            // needs fail motion
            if (inHasFailMotion)
            {
                if (m_ledgeHangBehavior.AbleToStartLedgeHang(_player.bodyPosition, leftHandStart, inBodyRotation, inCapsuleExtend, _cacheLeftHand,
                    !inTestOnly && _player.DebugToggles.MasterToggle && _player.DebugToggles.PullUp))
                {
                    if (!inTestOnly)
                    {
                        m_ledgeHangBehavior.SetToClimbState(inBodyRotation);
                    }
                }

                return false;
            }
            else
            {
                return false;
            }
        }

        if (inTestOnly)
        {
            return true;
        }

        _player.m_leftHandReach = leftHandStart;

        _player.m_rightHandReach = rightHandStart;

        float swipeLength = (finalSwipeResult - inBodyPosition).magnitude;

        Vector3 bodyPosition = inBodyPosition;
        Vector3 finalHandMatchPosition = _cacheLeftHand.raycastHit.point + (-_cacheLeftHand.direction * pullUpLeftHandOffset.z);

        float xDir = -1f;
        if (swipeLength < handMatchPositionLength)
        {
            xDir = 1f;

            // set X-Z first
            _player.realObjectRoot.position = bodyPosition = finalSwipeResult;
        }

        float xOffset = Vector3.Distance(new Vector3(finalHandMatchPosition.x, 0, finalHandMatchPosition.z),
                                         new Vector3(bodyPosition.x, 0, bodyPosition.z)) * xDir;

        float yOffset = finalHandMatchPosition.y - bodyPosition.y;

        EffectorCurve.WeightCurve.SetWeight(_pullUpOffsetZ, 0f);
        EffectorCurve.WeightCurve.SetWeight(_pullUpWorldUpOffset, 0f);
        EffectorCurve.WeightCurve.SetWeight(_pullUpOffsetX, 0f);

        if (!Mathf.Approximately(_pullUpOffsetZLastKey.value, 0f))
        {
            _pullUpOffsetZLastKey.value = 0f;
            _pullUpOffsetZ.animationCurve.SetKey(_pullUpOffsetZ.animationCurve.keys.Length - 1, _pullUpOffsetZLastKey);
        }

        if (!Mathf.Approximately(_pullUpOffsetXLastKey.value, 0f))
        {
            _pullUpOffsetXLastKey.value = 0f;
            _pullUpOffsetX.animationCurve.SetKey(_pullUpOffsetX.animationCurve.keys.Length - 1, _pullUpOffsetXLastKey);
        }

        if (!Mathf.Approximately(_pullUpWorldUpOffsetLastKey.value, 0f))
        {
            _pullUpWorldUpOffsetLastKey.value = 0f;
            _pullUpWorldUpOffset.animationCurve.SetKey(_pullUpWorldUpOffset.animationCurve.keys.Length - 1, _pullUpWorldUpOffsetLastKey);
        }

#if UNITY_EDITOR
        if (_player.DebugToggles.MasterToggle && _player.DebugToggles.AutoPull && _player.DebugToggles.ShowDebugText)
        {
            debugText.enabled = true;
            debugText.text = inSource.ToString() + "\n";
            debugText.text += "inTestOnly: " + inTestOnly.ToString() + "\n";
            debugText.text += "inTargetBodyRotation: " + inTargetBodyRotation.ToString() + "\n";
            debugText.text += "bodyPosition: " + bodyPosition.ToString() + "\n";
            debugText.text += "inBodyPosition: " + inBodyPosition.ToString() + "\n";
            debugText.text += "xOffset: " + xOffset.ToString() + "\n";
            debugText.text += "yOffset: " + yOffset.ToString() + "\n";
            debugText.text += "finalSwipeResult: " + finalSwipeResult.ToString() + "\n";
        }
#endif

        if (_player.realObjectRoot.rotation != inTargetBodyRotation)
        {
            _player.realObjectRoot.rotation = inTargetBodyRotation;
        }

        EffectorCurve.WeightCurve.SetValueOnly(_pullUpOffsetZ, _pullUpOffsetZ.animationCurve.keys[0].value + (-_cacheLeftHand.direction * pullUpLeftHandOffset.z).magnitude);

        {
            EffectorCurve.WeightCurve.SetValueOnly(_pullUpWorldUpOffset, yOffset);

            _pullUpOffsetZLastKey.value = pullUpLeftHandOffset.z;
            _pullUpOffsetZ.animationCurve.SetKey(_pullUpOffsetZ.animationCurve.keys.Length - 1, _pullUpOffsetZLastKey);

            _pullUpWorldUpOffsetLastKey.value = yOffset;
            _pullUpWorldUpOffset.animationCurve.SetKey(_pullUpWorldUpOffset.animationCurve.keys.Length - 1, _pullUpWorldUpOffsetLastKey);
        }

        EffectorCurve.WeightCurve.SetValueOnly(_pullUpOffsetX, xOffset);

        _pullUpOffsetXLastKey.value = xOffset;
        _pullUpOffsetX.animationCurve.SetKey(_pullUpOffsetX.animationCurve.keys.Length - 1, _pullUpOffsetXLastKey);

        // collide above and hands positioned below means unable to pull up, have to use hang on
        if (((outFlag & CollisionFlags.Above) != 0) && _player.IsHandStuckFull(inBodyRotation))
        {
            if ((Vector3.Distance(_player.m_leftHandReach, m_ledgeHangBehavior.KeyIKEmptyLeftHandDefault_Float.value)
                    <= (_cacheLeftHand.raycastHit.point - m_ledgeHangBehavior.KeyIKEmptyLeftHandDefault_Float.value).magnitude *
                            _player.ikLedgeHangSetting.maximumHandEmptyPositionMultiplier) ||
                (Vector3.Distance(_player.m_rightHandReach, m_ledgeHangBehavior.KeyIKEmptyRightHandDefault_Float.value)
                    <= (_cacheRightHand.raycastHit.point - m_ledgeHangBehavior.KeyIKEmptyRightHandDefault_Float.value).magnitude *
                            _player.ikLedgeHangSetting.maximumHandEmptyPositionMultiplier))
            {
                _player.StartHangEmptyBlend();
            }
            else
            {
                _player.StartHangMatchBlend();
            }
        }

        return true;
    }

    public override void FSMStyleExit()
    {
        _checkPullinginUp = false;

        _player.extendedTimeScaleCharacter = false;

        _player.climbGrounded = false;

        EffectorCurve.WeightCurve.SetWeight(_pullUpOffsetZ, 0f);
        EffectorCurve.WeightCurve.SetWeight(_pullUpOffsetX, 0f);
        EffectorCurve.WeightCurve.SetWeight(_pullUpWorldUpOffset, 0f);

        _pullUpOffsetZLastKey.value = 0f;
        _pullUpOffsetZ.animationCurve.SetKey(_pullUpOffsetZ.animationCurve.keys.Length - 1, _pullUpOffsetZLastKey);

        _pullUpOffsetXLastKey.value = 0f;
        _pullUpOffsetX.animationCurve.SetKey(_pullUpOffsetX.animationCurve.keys.Length - 1, _pullUpOffsetXLastKey);

        _pullUpWorldUpOffsetLastKey.value = 0f;
        _pullUpWorldUpOffset.animationCurve.SetKey(_pullUpWorldUpOffset.animationCurve.keys.Length - 1, _pullUpWorldUpOffsetLastKey);
    }

    // using body position as location
    public bool EnoughPullUpRoom(bool inJustCheckPushRoom, Quaternion inBodyRotation, Vector3 inBodyPosition,
        Vector3 inLeftHand, Vector3 inRightHand,
        out Vector3 outFinalSwipePosition, out CollisionFlags outCollisionFlags)
    {
        Vector3 leftHandPosition = _cacheLeftHand.raycastHit.point + (-_cacheLeftHand.direction * pullUpLeftHandOffset.z);
        Vector3 rightHandPosition = _cacheRightHand.raycastHit.point + (-_cacheRightHand.direction * pullUpRightHandOffset.z);
        Vector3 averageHandsPosition = (leftHandPosition + rightHandPosition) * 0.5f;

        var horizontalDistance = Vector3.Distance(new Vector3(averageHandsPosition.x, 0, averageHandsPosition.z),
                                         new Vector3(inBodyPosition.x, 0, inBodyPosition.z));

        var verticalDirection = ((averageHandsPosition.y < inBodyPosition.y - _player._climbWallCastBodyCenter) ? 1 : -1);

        float swipeLength = (averageHandsPosition - new Vector3(averageHandsPosition.x, inBodyPosition.y, averageHandsPosition.z)).magnitude;
        var farEnoughDoMovingCheck = swipeLength > 0.025f;

        float castRadius = _player._climbWallCastBodyRadius;

        float castDistance = Mathf.Max(_player._climbWallCastDistance, _player.minClimbBodyCastDistance);

        var inverseClimbStepOffset = inBodyRotation * -_player.climbStepOffset;

        var beforePullUp = leftHandPosition + (-inverseClimbStepOffset);
        Vector3 afterPullUp = beforePullUp + inverseClimbStepOffset + _player._climbWallCastBodyCenter * verticalDirection * Vector3.up;

#if UNITY_EDITOR
        var toggleOn = !inJustCheckPushRoom && _player != null
            && _player.DebugToggles.MasterToggle
            && _player.DebugToggles.ClimbLeap
            && _player.DebugToggles.ShowDebugMove;
#else
        var toggleOn = false;
#endif

        outCollisionFlags = 0;
        outFinalSwipePosition = averageHandsPosition;

        // first check if there's slope even the position to feet and the position to capsule top
        if (farEnoughDoMovingCheck // make sure not hanging on flat
            && !Physics.CheckCapsule(beforePullUp, afterPullUp, castRadius, _player._layerWallClimbing, QueryTriggerInteraction.Ignore))
        {
            // time to cast the top body
            if (Physics.SphereCast(afterPullUp, castRadius, inBodyRotation * Vector3.back, out RaycastHit swipeHitInfo,
                    horizontalDistance, _player._layerWallClimbing, QueryTriggerInteraction.Ignore))
            {
                {
                    // calculate capsule sweeping on x or z
                    if (Physics.CapsuleCast(outFinalSwipePosition, outFinalSwipePosition + _player.capsuleExtendVector,
                            _player.capsuleCastRadius, inBodyRotation * Vector3.back, out RaycastHit capsuleCastHit, horizontalDistance + 0.2f,
                            _player._layerWallClimbing, QueryTriggerInteraction.Ignore))
                    {
                        // collided on x or z
                        var horizontalCastDistance = (capsuleCastHit.point - outFinalSwipePosition).magnitude;

                        if (horizontalCastDistance < castRadius)
                        {
                            if (toggleOn && swipeHitInfo.distance < castRadius)
                            {
                                Debug.LogWarning("Can't find LEDGE due to sphere capsule castCastRadius on horizontal near hit <= 0.2f, cast body is high");

                                if (Vector3.Angle(-(inBodyRotation * Vector3.forward), capsuleCastHit.normal) < _player.locomotion.slopedLimit)
                                {
                                    Player.DebugDraw.DrawSphere(beforePullUp, castRadius, Color.yellow);

                                    Player.DebugDraw.DrawSphere(afterPullUp, castRadius, Color.green);

                                    Player.DebugDraw.DrawCapsule(averageHandsPosition, castRadius, _player.capsuleExtendHeight * 0.5f, capsuleCastHit.point, inBodyRotation, Color.blue);

                                    var swipePosition = outFinalSwipePosition;
                                    _player.fpsShootingSystem?.RegisterGizmosDrawer(gizmo =>
                                    {
                                        Gizmos.DrawSphere(capsuleCastHit.point, 0.015f);

                                        Gizmos.DrawLine(capsuleCastHit.point, capsuleCastHit.point + -(inBodyRotation * capsuleCastHit.normal) * 0.25f);
                                        Gizmos.DrawLine(swipePosition, capsuleCastHit.point);
                                    });
                                }
                            }

                            // check capsule cast on x or z
                            outFinalSwipePosition += inBodyRotation * Vector3.back * Mathf.Max(capsuleCastHit.distance - 0.02f, 0f);
                            outCollisionFlags |= CollisionFlags.Sides;
                        }
                    }

                    if (Physics.CapsuleCast(outFinalSwipePosition, outFinalSwipePosition + _player.capsuleExtendVector,
                            _player.capsuleCastRadius, Vector3.up * verticalDirection, out capsuleCastHit,
                            _player.capsuleExtendHeight * 0.5f, _player._layerWallClimbing, QueryTriggerInteraction.Ignore))
                    {
                        var verticalCastDistance = (capsuleCastHit.point - outFinalSwipePosition).magnitude;

                        // collided on y!!!
                        if ((verticalCastDistance - (_player.capsuleExtendHeight * 0.5f)) < 0.05f)
                        {
                            outFinalSwipePosition += Vector3.up * verticalDirection * Mathf.Max(capsuleCastHit.distance - (_player.capsuleExtendHeight * 0.5f), 0f);
                            outCollisionFlags |= verticalDirection > 0 ? CollisionFlags.Above : CollisionFlags.Below;
                        }
                        else
                        {
                            if (toggleOn) Debug.Log("PASS PULL UP BECAUSE CapsuleCast did't hit distance: " + (verticalCastDistance - (_player.capsuleExtendHeight * 0.5f)));
                        }
                    }
                    else
                    {
                        if (toggleOn) Debug.Log("PASS PULL UP BECAUSE CapsuleCast didn't hit anything: ");
                    }

                    if (toggleOn)
                    {
                        Player.DebugDraw.DrawSphere(beforePullUp, castRadius, Color.grey);

                        Player.DebugDraw.DrawSphere(afterPullUp, castRadius, Color.yellow);

                        Player.DebugDraw.DrawCapsule(outFinalSwipePosition, castRadius,
                            _player.capsuleExtendHeight * 0.5f - _player.m_hangVerticalDistance,
                            swipeHitInfo.point, inBodyRotation, Color.black);
                    }

                    Quaternion rotationB = inBodyRotation;
                    Vector3 position = outFinalSwipePosition;

                    // prevent poke wall
                    if (!Physics.CapsuleCast(position - (inBodyRotation * _player.climbStepOffset), _player.realObjectRoot.position,
                            _player.m_meleeSetting.meleeRadius, inBodyRotation * Vector3.back,
                            out RaycastHit backCheck, castDistance, _player._layerWallClimbing, QueryTriggerInteraction.Ignore))
                    {
                        return true;
                    }

                    var bodyMove = _player.m_meleeSetting.meleeRadius - backCheck.distance + 0.02f;
                    if (bodyMove * bodyMove < _player.minClimbBodyCastDistance)
                    {
                        return true;
                    }

                    position += (inBodyRotation * Vector3.back) * bodyMove;
                    var box = _player.capsuleExtendVector + _player.m_meleeSetting.meleeRadius * toggleOn.ToInt() * Vector3.one;

                    if ((outCollisionFlags & CollisionFlags.Above) != 0)
                    {
                        bool leftCanSlide = (Vector3.Distance(_player.m_leftHandReach, m_ledgeHangBehavior.KeyIKEmptyLeftHandDefault_Float.value)
                                <= (_cacheLeftHand.raycastHit.point - m_ledgeHangBehavior.KeyIKEmptyLeftHandDefault_Float.value).magnitude *
                                        _player.ikLedgeHangSetting.maximumHandEmptyPositionMultiplier);


                        bool rightCanSlide = (Vector3.Distance(_player.m_rightHandReach, m_ledgeHangBehavior.KeyIKEmptyRightHandDefault_Float.value)
                                <= (_cacheRightHand.raycastHit.point - m_ledgeHangBehavior.KeyIKEmptyRightHandDefault_Float.value).magnitude *
                                        _player.ikLedgeHangSetting.maximumHandEmptyPositionMultiplier);

                        if ((leftCanSlide || rightCanSlide)
                            && Physics.SphereCast(position, _player.m_meleeSetting.meleeRadius, inBodyRotation * Vector3.down,
                                    out RaycastHit aboveHit, _player.m_hangVerticalDistance + 0.1f, _player._layerWallClimbing, QueryTriggerInteraction.Ignore)
                            && (!leftCanSlide || (aboveHit.point - _player.m_leftHandReach).magnitude < _player.ikLedgeHangSetting.handHitMaximumPositionFromWrist))
                        {
                            // did a Y ATL
                            rotationB = inBodyRotation;
                            inBodyPosition = outFinalSwipePosition + (rotationB * Vector3.back) * (swipeHitInfo.distance + 0.1f);

                            _player.realObjectRoot.rotation = rotationB;
                            _player.realObjectRoot.position = inBodyPosition;

                            _player.StartHangEmptyBlend();

                            // cancel slide since hands and body already positioned
                            _cancelPullUp = false;

                            if (toggleOn) Debug.Log("PASS JUST NEED TO DO ATL!!! - vertical: " + aboveHit.point + ", " + _player.realObjectRoot.position);
                            return true;
                        }
                    }

                    if ((Physics.CheckCapsule(
                                position + _player.m_meleeSetting.meleeUp - (inBodyRotation * _player.climbStepOffset),
                                position + _player.capsuleExtendVector - (inBodyRotation * _player.climbStepOffset),
                            _player.m_meleeSetting.meleeRadius, _player._layerWallClimbing, QueryTriggerInteraction.Ignore)
                        || Physics.CheckBox(position + box * 0.5f - (inBodyRotation * _player.climbStepOffset), box * 0.5f, inBodyRotation,
                                _player._layerWallClimbing, QueryTriggerInteraction.Ignore)) &&
                        !Physics.SphereCast(position, _player.m_meleeSetting.meleeRadius, inBodyRotation * Vector3.down,
                                out RaycastHit hit, _player.m_hangVerticalDistance + 0.1f, _player._layerWallClimbing, QueryTriggerInteraction.Ignore))
                    {
                        var box2 = (box + Vector3.one * _player.m_meleeSetting.meleeRadius * toggleOn.ToInt()) * 0.5f;

                        if (Physics.Raycast(position + _player.centerHeightVector, inBodyRotation * Vector3.down,
                                out RaycastHit cast2Hit, _player.centerHeightVector.y * 0.9f, _player._layerWallClimbing, QueryTriggerInteraction.Ignore)
                            && Physics.CheckBox(cast2Hit.point - (inBodyRotation * _player.climbStepOffset) + (inBodyRotation * box2), box2, inBodyRotation,
                                _player._layerWallClimbing, QueryTriggerInteraction.Ignore))
                        {
                            var min = Mathf.Min(_player.m_rightHandReach.y, _player.m_leftHandReach.y);
                            rotationB = inBodyRotation;

                            inBodyPosition = position + (_player.m_meleeSetting.meleeRadius * toggleOn.ToInt()) * Vector3.one * 0.5f;

                            // and hit wall
                            inBodyPosition.y = min + _player.m_hangVerticalDistance;

                            var direction = rotationB * Vector3.forward;

                            if (Physics.Raycast(_player.realObjectRoot.position, direction, _player.locomotion.slopedLimit,
                                    _player._layerMoveCheckHolding, QueryTriggerInteraction.Ignore)) // cast center
                            {
                                inBodyPosition -= direction * _player.capsuleExtendHeight * 0.1f;

                                if (toggleOn) Debug.Log("PASS DOUBLE CHECK Top Check BUT AVOID POKING WALL -  endCheck.y <= min: ");
                            }
                        }
                        else
                        {
                            if (toggleOn) Debug.Log("FAILED TO PULL UP - endCheck.y <= min: " + hit.point);
                            return false;
                        }
                    }
                }

                return true; // check top done
            }
            else
            {
                if (toggleOn) Debug.LogWarning("Can't find LEDGE due to top body COlliderCAST - NO Caste Center Hit");
            }
        }

        return false;
    }

    public bool FlatSurface(GameObject inHit, Vector3 inSurfaceNormal)
    {
        if (_player.locomotion.ApproximatelySlope(inSurfaceNormal)
            || _staticPullUpMaxFlatCos < Vector3.Dot(Vector3.up, inSurfaceNormal)
            || ((((1 << inHit.layer) & _player._layerMoveCheckHolding) != 0) && _dynamicPullUpMaxFlatCos < Vector3.Dot(Vector3.up, inSurfaceNormal)))
        {
            return true;
        }

        return false;
    }

    // Climb forward to pull up to surface normal angle + 90 degree to face to the surface
    // which the angle between surface normal and reverse wall normal must between staticPullUpWallAngle
    public bool IsPullUpWall(GameObject inHit, Vector3 inWallNormal)
    {
        Vector3 reverseWallNormal = new Vector3(-inWallNormal.x, -inWallNormal.y, -inWallNormal.z);
        float xzAngleCos;
        if (((1 << inHit.layer) & _player._layerMoveCheckHolding) != 0)
        {
            xzAngleCos = Vector3.Dot(new Vector3(inWallNormal.x, 0f, inWallNormal.z), new Vector3(reverseWallNormal.x, 0f, reverseWallNormal.z));
            return _dynamicPullUpWallCos.x <= xzAngleCos && xzAngleCos <= _dynamicPullUpWallCos.y;
        }

        xzAngleCos = Vector3.Dot(new Vector3(inWallNormal.x, 0f, inWallNormal.z), new Vector3(reverseWallNormal.x, 0f, reverseWallNormal.z));
        return _staticPullUpWallCos.x <= xzAngleCos && xzAngleCos <= _staticPullUpWallCos.y;
    }
}
