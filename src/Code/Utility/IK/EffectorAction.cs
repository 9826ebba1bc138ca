/*
 * Moves one full-body IK effector's target transform from a start attach point toward a next
 * attach point, each held in a TargetDetail. The Try* probes cast rays or capsules through
 * TryRaycast, which checks pull-up holds, then default platforms, then other attach points, and
 * most of them write their hit into Start. A StartInteraction overload then reparents the start,
 * next and effector targets, sets weight lerp targets and restarts the curve clock. Update moves
 * the effector target along the EffectorCurve each frame and writes the bone pose. Init must run
 * first, and Destroy removes the transforms this action owns.
 */
using System;
using TalneRex.Utility;
using RootMotion.FinalIK;
using UnityEngine;

[System.Serializable]
public partial class EffectorAction
{
    /// <summary>
    /// Returns true when it produced a point; StartInteraction uses the result to pick which
    /// delegate supplies a target position.
    /// </summary>
    public delegate bool GetPoint(out Vector3 outPoint);
    /// <summary>
    /// Fills the given attach point and returns true on success; StartInteraction tries it when the
    /// position-only GetPoint fails.
    /// </summary>
    public delegate bool GetPointAndRotation(AttachPoint inAttachPoint, out Vector3 outPoint, out Quaternion outRotation);
    /// <summary>
    /// Receives this action and the mesh collision in use before the change; raised by TryFootClimb
    /// and by Update once the shift curve has run out.
    /// </summary>
    public delegate void OnReachTarget(EffectorAction inEffectorAction, MeshCollision inPreviousMeshCollision);
    /// <summary>
    /// Queried each Update while a curve runs; a true result makes the rotation lerp run from the
    /// next rotation back to the start rotation.
    /// </summary>
    public delegate bool IsInvertRotation();

    /// <summary>
    /// Written into the start attach point's mesh collision triangle index by TryLedge and
    /// TryFootClimb to clear the triangle found by an earlier cast.
    /// </summary>
    public const int InvalidTriangleIndex = -1;
    public const float NoLerpTarget = -1f;
    public const float RayOffsetOnCapsule = 0.01f;
    public const float LimbInBodyOffsetBack = 0.15f;

    /// <summary>
    /// An attach point plus a surface normal kept in the attach target's local rotation frame, so
    /// the normal follows the target when it turns.
    /// </summary>
    public class TargetDetail
    {
        public AttachPoint attachPoint;
        public Vector3 relativeSurfaceNormal;

        /// <summary>
        /// Rotates the stored normal by the target's current rotation, e.g. a relative up with the
        /// target turned 90 degrees about Z gives world -X.
        /// </summary>
        public Vector3 LatestSurfaceNormal
        {
            get
            {
                return attachPoint.target.rotation * relativeSurfaceNormal;
            }
        }

        public Vector3 worldPosition { get { return attachPoint.target.position; } }
        public Vector3 worldNormal { get { return LatestSurfaceNormal; } }

        // Where a hand is sent while catching or retargeting, what it is placed relative to, and the hold found for it.
        public Transform hand, referenceHand, temporaryReferenceHand, parent, parentHand;
        public Vector3 referenceVariance, parentVariance, direction;
        public StickingHit raycastHit;
        public TerrainRendering.Season season;

        /// <summary>
        /// Creates the attach point; Reset, Copy, AttachDynamic and the world getters all
        /// dereference it, so this must run first.
        /// </summary>
        public void Init(string inName, Transform inParent)
        {
            attachPoint = new AttachPoint(inName, inParent);
        }

        /// <summary>
        /// Vector3.up here is in target space, so it becomes world up only while the target is
        /// unrotated.
        /// </summary>
        public void Reset(Transform inParent)
        {
            attachPoint.Reset(inParent);
            relativeSurfaceNormal = Vector3.up;
        }

        public void Copy(TargetDetail inSource, bool inIncludeTransform)
        {
            attachPoint.Copy(inSource.attachPoint, inIncludeTransform);
            relativeSurfaceNormal = inSource.relativeSurfaceNormal;
        }

        /// <summary>
        /// Callers pass true when a pull-up or climb hold was found, e.g. TryClimb passes false for
        /// NoCollision and true for ClimbCollision.
        /// </summary>
        public bool AttachDynamic(bool inCheckPullSwitch)
        {
            return attachPoint.AttachDynamic(inCheckPullSwitch);
        }
    }

    /// <summary>
    /// TryRaycast and TryCapsuleCast return the first check that succeeds, in the order
    /// ClimbCollision, DefaultCollision, OtherCollision, else NoCollision. They never return
    /// FailedCondition, though TryHandClimb treats it as a failure. The explicit values make
    /// ClimbCollision 3, OtherCollision 4 and FailedCondition 10.
    /// </summary>
    public enum CastResult
    {
        NoCollision,
        DefaultCollision,
        ClimbCollision = 3,
        OtherCollision, //This is low priority collison

        FailedCondition = 10
    }

    /// <summary>
    /// Passed as the post-wall rotation by both TryClimb overloads and by TryFootClimb; TryLedge
    /// uses the ledge value and TryHandClimb and TryHandShimmy use the pull-up value.
    /// </summary>
    [Tooltip("Rotate the target after we find the climb target in object space")]
    public Vector3 m_ClimbPostRotate;
    [Tooltip("Rotate the target after we find the ledge target in object space")]
    public Vector3 m_LedgePostRotate;
    [Tooltip("Rotate the target after we find the pull up target in object space")]
    public Vector3 m_PullUpPostRotate;
    [Tooltip("how fast we reset Position, Rotation and Maintain Relative Position Weight to 0. Bigger is faster")]
    public float resetWeightSpeed;
    [Tooltip("how fast we want to lerp Position and Rotation Weight. Bigger is faster")]
    public float weightLerpSpeed;
    /// <summary>
    /// When set, Update logs if the start attach target has gone missing while a curve runs.
    /// </summary>
    public bool debugBreak;

    /// <summary>
    /// Supplies the body action (m_Body), the FullBodyIK solver, the left hand and the cache
    /// transform; it is set in Init and cleared in Destroy.
    /// </summary>
    public Effectors _owner;

    /// <summary>
    /// Set by Reset from its lerp argument and cleared whenever HasTarget is set to true.
    /// </summary>
    public bool _lerpReset;

    public bool _hasTarget;

    public IKEffector _effector;
    /// <summary>
    /// The transform Update moves each frame; the StartInteraction overloads and TryReverse parent
    /// it under the start attach target.
    /// </summary>
    public Transform _effectorTarget;

    public Transform _characterForm;
    /// <summary>
    /// Most Try* probes write into it and return it, so a later probe overwrites an earlier result.
    /// TryReverse swaps it with _next.
    /// </summary>
    public TargetDetail _start;
    public GetPoint _getStartPosition;
    public GetPointAndRotation _getStartPointAndRotation;

    public TargetDetail _next;
    public GetPoint _getNextTargetPosition;
    public GetPointAndRotation _getNextPointAndRotation;
    public IsInvertRotation _isInvertLerpRotation;

    /// <summary>
    /// The shift curve's last key time is the length of the move; while non-null, Update advances
    /// _toNextTargetTime and moves the effector target.
    /// </summary>
    public EffectorCurve _toNextTarget;
    /// <summary>
    /// Maps the movement parameter t to the slerp factor Update uses for the effector target
    /// rotation.
    /// </summary>
    public AnimationCurve _toNextTargetRotation;
    /// <summary>
    /// The start-to-next distance; it scales the shift curve value into a world offset along the
    /// start-to-next direction.
    /// </summary>
    public float _toNextTargetLength;
    public float _toNextTargetTime;
    /// <summary>
    /// In Update this picks t of 1 instead of 0 when the bone is out of range, and enables the
    /// pull-back steps once the curve has finished.
    /// </summary>
    public bool _reverse;

    /// <summary>
    /// Applied each Update on its own clock, advanced by the curve's m_DeltaTimeSpeed, before the
    /// shift curve sets the position.
    /// </summary>
    public EffectorCurve _extraCurve;
    public float _extraCurveTime;

    /// <summary>
    /// TryHandClimb, TryFootClimb and TryHandCrouchToClimb call GetComponent on _hit.transform, so
    /// it must hold a transform before they run.
    /// </summary>
    public RaycastHit _hit;
    public bool _reachTarget;
    /// <summary>
    /// When non-null, StartInteraction sets both weight lerp targets to 0 after a failed start
    /// attach, and the TargetDetail overload also refuses a dynamic attach for next.
    /// </summary>
    public Transform _objectOn;
    /// <summary>
    /// Set to 1 when the start attach succeeds; otherwise set to the effector's current weight, so
    /// that weight is kept.
    /// </summary>
    public float _positionWeightLerpTarget;
    public float _rotationWeightLerpTarget;

    private OnReachTarget onReachTargetHandler;

    /// <summary>
    /// Adds and removes handlers with no limit; AddOnReachTargetEvent is the variant that only
    /// accepts a first handler.
    /// </summary>
    public event OnReachTarget _onReachTarget {
        add
        {
            onReachTargetHandler += value;
        }
        remove
        {
            onReachTargetHandler -= value;
        }
    }

    private Action _onPostUpdate;

    public event Action onPostUpdate {
        add
        {
            _onPostUpdate += value;
        }
        remove
        {
            _onPostUpdate -= value;
        }
    }



    /// <summary>
    /// Setting true also clears _lerpReset; setting false leaves it. The delegate overload of
    /// StartInteraction reads it to decide whether the effector target snaps to the start target or
    /// holds the bone pose.
    /// </summary>
    public bool HasTarget
    {
        get { return _hasTarget; }
        set
        {
            _hasTarget = value;
            if (_hasTarget)
            {
                _lerpReset = false;
            }
        }
    }

    public IKEffector Effector
    {
        get { return _effector; }
    }

    public Transform EffectorTarget
    {
        get { return _effectorTarget; }
    }

    /// <summary>
    /// This is the parent of the start attach target, not of _effectorTarget; TryHandClimb compares
    /// it with the character and the water layer.
    /// </summary>
    public Transform EffectorTargetParent
    {
        get { return _start.attachPoint.target.parent; }
    }

    /// <summary>
    /// True only when the effector is one of the solver's two foot or two hand effectors.
    /// </summary>
    public bool IsIK
    {
        get
        {

            return (Effector == _owner.FullBodyIK.solver.leftFootEffector
                    || Effector == _owner.FullBodyIK.solver.rightFootEffector
                    || Effector == _owner.FullBodyIK.solver.leftHandEffector
                    || Effector == _owner.FullBodyIK.solver.rightHandEffector);
        }
    }
  
    public TargetDetail Start
    {
        get { return _start; }
    }

    public GetPoint GetStartPosition
    {
        set
        {
            _getStartPosition = value;
        }
    }

    public TargetDetail Next
    {
        get { return _next; }
    }

    public GetPointAndRotation GetNextPointAndRotation
    {
        set
        {
            _getNextPointAndRotation = value;
        }
    }

    /// <summary>
    /// Stores the curve and restarts _toNextTargetTime at 0 whatever the curve holds, including
    /// null.
    /// </summary>
    public EffectorCurve ToNextTarget
    {
        set
        {
            _toNextTarget = value;
            if (null != _toNextTarget
                    && null != _toNextTarget.m_ShiftTarget
                    && _toNextTarget.m_ShiftTarget.length > 0)
            {
                _toNextTargetTime = 0;
            }
            else
            {
                _toNextTargetTime = 0;
            }
        }
    }

    public float ToNextTargetLength
    {
        get { return _toNextTargetLength; }
    }

    public float ToNextTargetTime
    {
        get { return _toNextTargetTime; }
    }

    public bool ReachTarget
    {
        get { return _reachTarget; }
        set
        {
            _reachTarget = value;
        }
    }

    public Transform ObjectOn
    {
        get { return _objectOn; }
    }

    public float PositionWeightLerpTarget
    {
        set
        {
            _positionWeightLerpTarget = value;
        }
    }

    public float RotationWeightLerpTarget
    {
        set
        {
            _rotationWeightLerpTarget = value;
        }
    }

    /// <summary>
    /// Needs _start and _next to exist already. The effector is pointed at the target the Next
    /// attach point was given by its Init call. The Next attach point then takes over the
    /// effector's original target transform. The two assignments must stay in this order, because
    /// the second overwrites what the first reads. The effector target is then snapped to the bone
    /// pose, so the first solve does not jump.
    /// </summary>
    public void Init(Effectors inOwner, IKEffector inEffector, Transform inTargetTransform, Transform inCharacterForm)
    {
        _owner = inOwner;
        _effector = inEffector;
        _effectorTarget = inTargetTransform;
        _characterForm = inCharacterForm;

        Transform originalEffectorParent = _effector.target.parent;
        Transform originalHitPoint = _effector.target;

        _start.Init("Start", originalEffectorParent);
        _next.Init("Next", originalEffectorParent);

        _effector.target = _next.attachPoint.target;
        _next.attachPoint.target = originalHitPoint;
        _effectorTarget.position = _effector.bone.position;
        _effectorTarget.rotation = _effector.bone.rotation;
    }

    /// <summary>
    /// After Init the next attach target is the effector's original target, so this also destroys
    /// that object. The null checks let a partly set-up action be torn down.
    /// </summary>
    public void Destroy()
    {
        if (null != _start && null != _start.attachPoint && null != _start.attachPoint.target)
        {
            GameObject.Destroy(_start.attachPoint.target.gameObject);
        }

        if (null != _next && null != _next.attachPoint && null != _next.attachPoint.target)
        {
            GameObject.Destroy(_next.attachPoint.target.gameObject);
        }

        if (null != EffectorTarget && null != EffectorTarget.gameObject)
        {
            GameObject.Destroy(EffectorTarget.gameObject);
        }

        _owner = null;
        _characterForm = null;
    }

    public void Reset(bool inLerpWeight = true, bool inResetParent = true)
    {
        // Vector3.Equals compares exactly, so only a bone forward that exactly matches the
        // character up logs the warning.
        if (Effector.bone.forward.Equals(_characterForm.up))
        {
            UnityEngine.Debug.LogWarningFormat("Effector action going to down {0}", Effector.bone.name);
        }

        if (inResetParent)
        {
            // Both targets go under the body action's start target, which the StartInteraction
            // overloads also use as the root of the start target.
            _start.attachPoint.target.SetParent(_owner.m_Body.Start.attachPoint.target);
            _next.attachPoint.target.SetParent(_owner.m_Body.Start.attachPoint.target);
        }

        // Detaching leaves the effector target at its current world pose as a root object until a
        // StartInteraction or TryReverse parents it again.
        _effectorTarget.SetParent(null);
        _lerpReset = inLerpWeight;
    }

    /// <summary>
    /// Registers only while no handler is subscribed and returns false otherwise, so this path
    /// keeps a single subscriber.
    /// </summary>
    public bool AddOnReachTargetEvent(OnReachTarget inCallback)
    {
        if (null != onReachTargetHandler)
        {
            return false;
        }

        onReachTargetHandler += inCallback;
        return true;
    }

    public void RemoveOnReachTargetEvent(OnReachTarget inCallback)
    {
        onReachTargetHandler -= inCallback;
    }

    /// <summary>
    /// Gives half the signed offset along the body target parent's right axis. For an effector
    /// target 0.4 right of inOriginal, dirToOriginal is -0.4 along right, the negated dot is 0.4,
    /// and the result is 0.2.
    /// </summary>
    public float XOffsetFromOriginal(Vector3 inOriginal)
    {
        Transform   refTransform    = _owner.m_Body.EffectorTarget.parent;
        Vector3     dirToOriginal   = inOriginal - EffectorTarget.position;
        float       currentOffset   = -Vector3.Dot(refTransform.right, dirToOriginal);

        return currentOffset / 2f;
    }

    /// <summary>
    /// Side direction is the cross of the bone parent's up with the projected stick input, and the
    /// offset is the dot of (effector target minus original) with it, scaled by 0.8. A zero stick
    /// always gives 0.
    /// </summary>
    public float OffsetFromOriginal(Vector3 inJoyStickDir, Vector3 inOriginal)
    {
        Transform refTransform = Effector.bone.parent;

        Vector3 projectedOutward = Vector3.Project(inJoyStickDir.XZ(), Vector3.up);


        Vector3 inputSideDirection = Vector3.Cross(refTransform.up, projectedOutward);

        MyDebug.DrawLine(refTransform.position, refTransform.position + inputSideDirection, inputSideDirection.WithY(0), Const.CyanColor);

        Vector3 originalSideDirection = EffectorTarget.position - inOriginal;

        float currentOffset = Vector3.Dot(originalSideDirection, inputSideDirection) * .8f;

        return inJoyStickDir == Vector3.zero ? 0 : currentOffset;
    }

    /// <summary>
    /// Casts from the bone plus an offset along the bone's forward into Start. It returns Start for
    /// ClimbCollision and also for NoCollision, and then only a climb hit attaches with the pull
    /// flag set. DefaultCollision and OtherCollision give null.
    /// </summary>
    public TargetDetail TryClimb(Vector3 inRayStartOffset, Quaternion inBodyRotation, bool inUseBodyRotation, float inDistance, bool inFootClimbOk = false, bool inIgnoreCollisionArea = false, bool inUseDebug = true)
    {
        TargetDetail    tryResult       = Start;
        Vector3         rayStart        = Effector.bone.position + inRayStartOffset;
        Vector3         rayDirection    = Effector.bone.forward;
        CastResult      castResult      = TryRaycast(tryResult, rayStart, rayDirection, inDistance, inBodyRotation, inUseBodyRotation,
                                                     m_ClimbPostRotate, inFootClimbOk, inIgnoreCollisionArea);

        if (CastResult.ClimbCollision == castResult || CastResult.NoCollision == castResult)
        {
            if (tryResult != null)
            {
                tryResult.AttachDynamic(CastResult.NoCollision != castResult);
                return tryResult;
            }

            MyDebug.DrawLine ( rayStart, rayStart + rayDirection * inDistance / 4f, Const.RedColor);
        }
        
        return null;
    }

    /// <summary>
    /// Same as the overload above, but the ray starts at the given body position instead of the
    /// bone.
    /// </summary>
    public TargetDetail TryClimb(Vector3 inRayStartOffset, Vector3 inBodyPosition, Quaternion inBodyRotation, bool inUseBodyRotation, float inDistance, bool inFootClimbOk = false, bool inIgnoreCollisionArea = false, bool inUseDebug = true)
    {
        TargetDetail    tryResult       = Start;
        Vector3         rayStart        = inBodyPosition + inRayStartOffset;
        Vector3         rayDirection    = Effector.bone.forward;
        CastResult      castResult      = TryRaycast(tryResult, rayStart, rayDirection, inDistance, inBodyRotation, inUseBodyRotation,
                                                     m_ClimbPostRotate, inFootClimbOk, inIgnoreCollisionArea);
        
        if (CastResult.ClimbCollision == castResult || CastResult.NoCollision == castResult)
        {
            if (tryResult != null)
            {
                tryResult.AttachDynamic(CastResult.NoCollision != castResult);
                return tryResult;
            }
            MyDebug.DrawLine(rayStart, rayStart + rayDirection * inDistance / 4f, Const.RedColor);
        }
        
        return null;
    }

    /// <summary>
    /// The first pass starts one reach out along the climb direction and a shoulder height down,
    /// then casts up to twice the reach. Climb direction is the up axis, or down when the start
    /// target's parent is on water, rotated by the target body rotation and negated for a downward
    /// move. It is also reversed when the start target's parent is neither the character nor water.
    /// If that pass finds no climb hold, a second pass starts a quarter reach along up or down and
    /// casts one reach. Anything but ClimbCollision there returns null, and only that second pass
    /// attaches with the pull flag.
    /// </summary>
    public TargetDetail TryHandClimb(bool inMoveUp, Vector3 inRayStartOffset, float inReachDistance, Vector3 inBodyPosition, Vector3 inTargetBodyPosition, Quaternion inBodyRotation, Quaternion inTargetBodyRotation, bool inUseDebug = true, float inShouldHeight = 1f)
    {
        Vector3     rayStart        = inBodyPosition + inRayStartOffset;
        Vector3     rayDirection    = -inBodyRotation.eulerAngles.xzy().Normalized();
        int         sideFactor      = inMoveUp ? 1 : -1;
        Vector3     climbDirection  = (Const.UpVector * sideFactor).RotatedBy(inTargetBodyRotation);
        Quaternion  movingRotation  = Quaternion.FromToRotation(Const.UpVector, Vector3.up);
        Quaternion  castRotation    = movingRotation * inBodyRotation;


        Vector3     rayShadowStart = rayStart - XOffsetFromOriginal(inTargetBodyPosition) * sideFactor * castRotation.eulerAngles.xzy().Normalized();

        if ((int)UnityLayer.Water == EffectorTarget.transform.parent.gameObject.layer)
        {
            climbDirection = (Const.DownVector * sideFactor).RotatedBy(inTargetBodyRotation);
        }

        bool bIsReverse     = !EffectorTargetParent.Equals(_characterForm) && (int)UnityLayer.Water != EffectorTargetParent.gameObject.layer;

        if (bIsReverse)
        {
            climbDirection *= -1f;
        }


        // Read before the casts, so it describes the previous hit, not the one these casts find.
        IKAttachPoint   previousAttachPoint     = _hit.transform.GetComponent<IKAttachPoint>();
        TargetDetail    tryResult               = Start;
        bool            bPulled                 = false;

        // Y becomes 0 when the previous hit carries an IKAttachPoint; otherwise it is the negated
        // local height of the left hand's effector target.
        Vector3 newXDirection = (climbDirection.normalized * inReachDistance).RotatedBy(movingRotation)
                                    .WithY(previousAttachPoint ? 0 : -_owner.m_LeftHand.EffectorTarget.localPosition.y);
        Vector3 upOffset = Vector3.up * inShouldHeight;
        Vector3 newRayStart = rayStart + (newXDirection - upOffset);
        Debug.DrawRay(newRayStart, newXDirection, new Color(0.1320755f, 0.009538689f, 0.1464718f), 5f);

        CastResult castResult = TryRaycast(tryResult, newRayStart, rayDirection, inReachDistance * 2, castRotation, true, m_PullUpPostRotate);
        
        if (CastResult.ClimbCollision == castResult)
        {
            if (tryResult == null)
            {
                LogHelper.DebugColor("green", "Try hand climb failure 1!");
                MyDebug.DrawLine(newRayStart + rayDirection * 2, (newRayStart + rayDirection * 2) + rayDirection, Const.RedColor);
            }
        }
        else
        { 
            climbDirection  = (inMoveUp ? Const.UpVector : Const.DownVector).RotatedBy(inTargetBodyRotation);
            rayStart        = inBodyPosition + inRayStartOffset;
            newRayStart     = rayStart + climbDirection * inReachDistance / 4f;
            MyDebug.DrawRay(newRayStart, rayDirection, Color.black);
            // Collision areas are skipped when the new ray start is on the water layer.
            castResult = TryRaycast(tryResult, newRayStart, rayDirection, inReachDistance, castRotation, true, m_PullUpPostRotate, false, (int)UnityLayer.Water == newRayStart.GetLayer());

            if (CastResult.NoCollision == castResult            ||
                CastResult.DefaultCollision == castResult       ||
                CastResult.OtherCollision == castResult         ||
                CastResult.FailedCondition == castResult)
            {
                LogHelper.DebugColor("green", "Try hand climb failure 2!");
                MyDebug.DrawLine(newRayStart + rayDirection * 2, (newRayStart + rayDirection * 2) + rayDirection, Const.RedColor);
                return null;
            }
            bPulled = true;
        }
        
        tryResult.AttachDynamic(bPulled);
        return tryResult;
    }

    /// <summary>
    /// Builds a body rotation with no pitch and picks left or right from it. It then drops a ray
    /// down from a point a quarter reach to the side to find where the hand would land, using the
    /// reach end when nothing is hit. It then casts from the side point toward that landing point.
    /// NoCollision and DefaultCollision return null. ClimbCollision and OtherCollision return
    /// Start.
    /// </summary>
    public TargetDetail TryHandShimmy(out bool outAroundCorner, bool inMoveLeft, Vector3 inRayStartOffset, float inReachDistance, Vector3 inBodyPosition, Quaternion inBodyRotation, Quaternion inTargetBodyRotation, bool inUseDebug = true)
    {
        outAroundCorner = false;

        Vector3     rayStart                = inBodyPosition + inRayStartOffset;                                                     
        // LookRotation with world up removes roll, and the next line zeroes the pitch angle, so
        // only yaw and the Z angle stay.
        Quaternion  bodyRotationNoPitch     = Quaternion.LookRotation(inBodyRotation * Vector3.forward, Vector3.up);

        bodyRotationNoPitch.eulerAngles = new Vector3(0f, bodyRotationNoPitch.eulerAngles.y, bodyRotationNoPitch.eulerAngles.z);
        LogHelper.DebugColor((Quaternion.identity == bodyRotationNoPitch).ToString(), Color.red, new object[0]);

        Vector3 sideDirection 	= (Vector3.left).RotatedBy(bodyRotationNoPitch);
        if (!inMoveLeft)
        { 
            sideDirection *= -1;
            LogHelper.DebugColor(GetType().FullName + "tryHandShimmy") ;
        }

        // This check and the wall-height test below only log; they do not change the result.
        bool nearDestination = new Ray(rayStart, sideDirection.XZ()).Raycast(EffectorTarget.parent.DestinationCenter(), 0.35f);
        if (!nearDestination)
        {
            LogHelper.DebugLog("Side pass 1");
        }


        Vector3 newRayStart         = rayStart + sideDirection * inReachDistance / 4f;

        Vector3 reachDirection      = (Vector3.down).RotatedBy(inTargetBodyRotation);
        Vector3 attachPointRayStart = Physics.Raycast(new Ray(newRayStart, reachDirection), out RaycastHit raycastHit, inReachDistance, Const.DefaultMovementMask) 
                                            ? raycastHit.point 
                                            : newRayStart + reachDirection * inReachDistance;

        // Nudges the landing point by a tenth of the effector target's local position, transformed
        // from that point, in the opposite direction.
        attachPointRayStart += attachPointRayStart.TransformPointUnscaled(EffectorTarget.localPosition) * -0.1f;
        
        float sideDownReachDistance = inReachDistance;

        LogHelper.DebugColor("TryHandShimmy ray start " + newRayStart.ToString());

        CastResult ccRayResult      = TryRaycast(Start, newRayStart, attachPointRayStart - newRayStart, sideDownReachDistance, bodyRotationNoPitch, true, m_PullUpPostRotate);

        if ((CastResult.NoCollision == ccRayResult || CastResult.DefaultCollision == ccRayResult || CastResult.OtherCollision == ccRayResult)
            && newRayStart.y < Start.attachPoint.target.position.y)
        {
            if (!Physics.Raycast(newRayStart, Vector3.up, out RaycastHit hit, 10) || hit.distance <= 5)
            {
                LogHelper.DebugLog("Shimmy to the wall");
            }
        }

        if (CastResult.NoCollision == ccRayResult || CastResult.DefaultCollision == ccRayResult)
        {
            return null;
        }

        LogHelper.DebugColor2((Quaternion.identity == inBodyRotation).ToString(), Color.red);

        return Start;
    }

    /// <summary>
    /// Aborts unless GetTargetRotation gives a rotation, and unless the ray from the body toward
    /// the character finds a surface that does not face along both the character's forward and up.
    /// It then casts back toward the character from a point raised by inFootStartYOffset and moved
    /// two bone-forwards ahead. Any collision re-casts against the collision mask and parents Start
    /// to the wall. With no collision, non-hand effectors, or a previous low-priority surface, get
    /// a forward cast and then a fallback cast toward the character centre. On success it marks a
    /// target, measures the move length and raises the reach handler with the earlier collision.
    /// </summary>
    public TargetDetail TryFootClimb(bool inIsShimmy, Vector3 inRayStartOffset, float inReachDistance, Vector3 inBodyPosition, Vector3 inTargetBodyPosition, Quaternion inBodyRotation, Quaternion inTargetBodyRotation, bool inUseDebug = true, float inFootStartYOffset = 0.4f)
    {
        Vector3 rayStart    = inBodyPosition + inRayStartOffset;
        Vector3 rayForward  = Effector.bone.forward;

        MyDebug.DrawLine(rayStart, rayStart + rayForward, inReachDistance, Const.RedColor);

        Quaternion? targetRotation = GetTargetRotation(inBodyRotation, inTargetBodyRotation);

        if (null == targetRotation)
        {
            return null;
        }

        Quaternion outRotation      = targetRotation??Quaternion.identity;
        // Turns world up onto the target rotation's up; a shimmy uses the identity instead, so the
        // forward step stays unrotated.
        Quaternion dirQuaternion    = Quaternion.FromToRotation(Vector3.up, outRotation * Vector3.up);
        
        if (true == inIsShimmy)
        {
            dirQuaternion = Quaternion.FromToRotation(Vector3.up, Vector3.up);
        }

        Vector3 dirToCharacterCenter = (_characterForm.position - EffectorTarget.position).normalized;
        Ray ray = new Ray(inBodyPosition, dirToCharacterCenter);

        ray.RaycastDebugFlip(out var raycastHit, rayForward.magnitude * 2f);

        //Added check on the side AND on top for the case where we move horizontally and vertically (on an ladder for example)
        if ((_owner.CacheForm.forward.DirectionalProjectionWithSign(raycastHit?.normal ?? _owner.CacheForm.up) >= 0
            && _owner.CacheForm.up.DirectionalProjectionWithSign(raycastHit?.normal ?? _owner.CacheForm.forward) >= 0)
            || Physics.Raycast(ray, rayForward.magnitude * 2f, Const.CollisionWithoutMaskCharacter) == false)
        {
            return null;
        }

        LogHelper.DebugLog("Proposing wall climbing " + _owner.gameObject.name, Effector.bone.forward);

        TargetDetail    tryResult           = Start;
        // Horizontal direction from the effector target back to the body, used as the cast
        // direction for the probes below.
        Vector3         rayToCharacterDir   = (inBodyPosition - (EffectorTarget.position)).XZ().normalized;
        
        rayStart                            += inFootStartYOffset * (outRotation * Const.UpVector);
        Vector3 newRayStart                 = rayStart + (2f * rayForward).RotatedBy(dirQuaternion);

        Ray rrRay = new Ray(newRayStart, rayToCharacterDir);
        rrRay.RaycastDebugFlip(out var raycastHit3, inReachDistance);

        MyDebug.DrawLine(rrRay.origin, rrRay.origin + rrRay.direction * inReachDistance, raycastHit3 != null ? Const.RedColor : Const.IntenseRedColor, 10f);

        CastResult              ccRayResult         = TryRaycast(Start, newRayStart, rayToCharacterDir, inReachDistance, outRotation, inUseDebug, m_ClimbPostRotate);
        // Captured before the casts below overwrite the attach point, so the reach handler
        // receives the collision that was in use before.
        MeshCollision           previousCollision   = _start.attachPoint._meshCollision;
        IKAttachPoint           prevIKComponent     = _hit.transform.GetComponent<IKAttachPoint>();

        if (CastResult.DefaultCollision == ccRayResult || CastResult.OtherCollision == ccRayResult || CastResult.ClimbCollision == ccRayResult)
        {
            UnityEngine.Physics.Raycast(newRayStart, rayToCharacterDir, out RaycastHit wallHit, inReachDistance, Const.Collision_Mask);

            // The earlier cast may have hit a layer outside Collision_Mask; without a wall on that
            // mask there is nothing to parent to.
            if (wallHit.transform == null)
            {
                return null;
            }

            outRotation = wallHit.transform.rotation;
            Quaternion invertRotation = Quaternion.Inverse(outRotation);
            Tuning.StoreTransform(_characterForm, Tuning.StoreWorldType);
            Tuning.InteractionInvertTransform(_characterForm, invertRotation);
            Vector3 hit = wallHit.point;
            rayStart = _effectorTarget.position - rayStart * inFootStartYOffset/2f;

            Tuning.RestoreTransform(_characterForm, Tuning.StoreWorldType);
            Vector3 subPosition     = _characterForm.InverseTransformPointUnscaled(rayStart);

            tryResult.attachPoint.ParentTransform(wallHit, hit + subPosition, outRotation);

            // Stores the wall normal in the wall's rotation frame, the frame LatestSurfaceNormal
            // multiplies back out once the attach target carries the wall rotation.
            tryResult.relativeSurfaceNormal = invertRotation * wallHit.normal;
            tryResult.attachPoint._inversationRelativeRotation = invertRotation * outRotation;

            // Walks the linked PreviousIKAttachPoint chain until it ends, switching platforms off
            // at each step.
            while (prevIKComponent != null)
            {
                prevIKComponent.DestinationIK.ToggleAllPlatformOff();
                if (inIsShimmy && prevIKComponent.m_HandleType != IKAttachPoint.HandleType.LowPrioritySurface)
                {
                    prevIKComponent.DestinationIK.ToggleAllPlatformOff();
                }

                prevIKComponent = prevIKComponent.PreviousIKAttachPoint;
            }
        }

        //If there is nothing around, or we were on a LowPrioritySurface already (continuiung an Ik-attached climb), then check if there is a wall
        else if (Effector != _owner.FullBodyIK.solver.leftHandEffector && Effector != _owner.FullBodyIK.solver.rightHandEffector
            || (null != prevIKComponent && prevIKComponent.m_HandleType == IKAttachPoint.HandleType.LowPrioritySurface))
        {
            // Hands the previous IK attach point to the floor climb manager when the parent
            // MotionController has one.
            var floorClimbMgr = _owner.GetComponentInParent<MotionController>().GetManager<FloorClimbManager>();

            if (floorClimbMgr != null)
            {
                floorClimbMgr.targetIKPoint = prevIKComponent;
            }

            CastResult ccRayResult2 = TryRaycast(Start, newRayStart, rayForward, inReachDistance, outRotation, inUseDebug, m_ClimbPostRotate, false, (int)UnityLayer.Water == _effectorTarget.parent.gameObject.layer);

            //Failure means there is nothing around, can cast in any direction
            bool failedTheCast = ccRayResult2 == CastResult.ClimbCollision || ccRayResult2 == CastResult.DefaultCollision || ccRayResult2 == CastResult.OtherCollision;
            // Any hit counts here, including a climb hit, so only NoCollision skips the fallback
            // cast toward the character centre.
            bool failBecauseOfSomethingElse = ccRayResult2 != CastResult.NoCollision;

            if (failedTheCast)
            {
                LogHelper.DebugLog("Failed to find casting direction ");
            }
            
            if (failBecauseOfSomethingElse)
            {
                ccRayResult2 = TryRaycast(Start, inBodyPosition, dirToCharacterCenter, inReachDistance, outRotation, inUseDebug, m_ClimbPostRotate);

                // The fallback only succeeds on a climb hold; any other result abandons the foot
                // climb.
                if (CastResult.NoCollision == ccRayResult2 || CastResult.DefaultCollision == ccRayResult2 || CastResult.OtherCollision == ccRayResult2)
                {
                    LogHelper.DebugLog("Failed to find casting direction 2");
                    LogHelper.DebugColor2(" Failed to find casting direction, but hasnt reached the other one !", Color.yellow);
                    return null;
                }
            }
            else
            {
                LogHelper.DebugColor("green", "Found a wall!");
                _start.attachPoint._meshCollision._triangleIndex = InvalidTriangleIndex;
            }

            // A shimmy keeps the previous platforms switched on in this branch.
            while (prevIKComponent != null && !inIsShimmy)
            {
                prevIKComponent.DestinationIK.ToggleAllPlatformOff();
                prevIKComponent = prevIKComponent.PreviousIKAttachPoint;
            }
        }

        // A hand effector whose previous point is not a low-priority surface reaches this line
        // with only the first cast's result in Start.
        tryResult.AttachDynamic(true);
        _hasTarget  = true;
        _toNextTargetLength = (_effectorTarget.position - _effector.bone.position).magnitude;

        if (onReachTargetHandler != null)
        {
            onReachTargetHandler(this, previousCollision);
        }
        return tryResult;
    }

    /// <summary>
    /// Sweeps a capsule along the bone's forward for inExtend.z and returns null if nothing is hit.
    /// A second, taller capsule reaching 3 units out must also hit. A down cast, starting from the
    /// capsule top moved by a rotated extend, must then find something within inDownDistance, with
    /// collision areas skipped. On success Start is attached and re-parented to the first capsule
    /// hit, pushed out along its normal. The result is dropped when it lands within 0.2
    /// horizontally of the destination centre.
    /// </summary>
    public TargetDetail TryLedge(Vector3 inCapsuleStartOffset, Vector3 inBodyPosition, Quaternion inBodyRotation, float inBodyLength, Vector3 inExtend, float inCapsuleRadius, float inDownDistance, float inSecondDownDistance = 0, bool inUseDebug = true)
    {
        Vector3 capsuleTop          = inBodyPosition + inCapsuleStartOffset + (-inBodyRotation.eulerAngles.xzy().Normalized()) * (inBodyLength / 2);
        Vector3 capsuleBottom       = inBodyPosition + inCapsuleStartOffset + (-inBodyRotation.eulerAngles.xzy().Normalized()) * inBodyLength;

        Vector3 sweepFromCapsuleTop = inBodyPosition + inCapsuleStartOffset + (-inBodyRotation.eulerAngles.xzy().Normalized()) * 0.35f;
        Vector3 castDirection       = Effector.bone.forward;
        float   castDistance        = inExtend.z;
        var     castTargets         = Physics.CapsuleCastAll(sweepFromCapsuleTop, capsuleBottom, inCapsuleRadius, castDirection, castDistance, Const.Collision_Mask);

          TalneRex.Utility.MyDebug.DrawCapsule(sweepFromCapsuleTop, capsuleBottom, inCapsuleRadius, Const.BlueColor);
          MyDebug.DrawLine(inBodyPosition, inBodyPosition + castDirection * castDistance, Const.BlueColor);

        bool hasHitCapsuleCast = castTargets.Length > 0;
        if (!hasHitCapsuleCast)
        {
            return null;
        }

            capsuleTop          = inBodyPosition + inCapsuleStartOffset + (-inBodyRotation.eulerAngles.xzy().Normalized()) * (3); // inBodyLength is not sufficient for high objects so always check max height
            capsuleBottom       = inBodyPosition + inCapsuleStartOffset + (-inBodyRotation.eulerAngles.xzy().Normalized()) * inBodyLength;

          TalneRex.Utility.MyDebug.DrawCapsule(capsuleTop, capsuleBottom, inCapsuleRadius, Const.BlueColor);
          MyDebug.DrawLine(inBodyPosition, inBodyPosition + castDirection * castDistance, Const.BlueColor);

            if (!Physics.CapsuleCast(capsuleTop, capsuleBottom, inCapsuleRadius, castDirection, castDistance, Const.Collision_Mask))
        {
            return null;
        }

        // Clears the triangle before the down cast, so a stale triangle from an earlier probe
        // cannot survive a miss.
        Start.attachPoint._meshCollision._triangleIndex = InvalidTriangleIndex;

        Vector3 lastRotatedExtend       = ( (Effector.bone.position - Effector.bone.forward) - EffectorTarget.position).RotatedBy(Quaternion.FromToRotation(inBodyRotation * Vector3.up, inBodyRotation * inExtend.XZ())) + inBodyRotation * (Vector3.up * inExtend.y);
        Vector3 downCheckStart          = capsuleTop + lastRotatedExtend;
        Vector3 downCheckPoint          = downCheckStart + (-inBodyRotation.eulerAngles.xzy().Normalized()) * inDownDistance;

        MyDebug.DrawLine(downCheckStart, downCheckPoint, Const.RedColor);
        CastResult detailValid          = TryRaycast(Start, downCheckStart,   -inBodyRotation.eulerAngles.xzy().Normalized(), inDownDistance, inBodyRotation, inUseDebug, m_LedgePostRotate, false, true);
        bool badHitValid                = CastResult.NoCollision == detailValid;

        if (badHitValid)
        {
            Start.attachPoint._meshCollision._triangleIndex = InvalidTriangleIndex;
            return null;
        }

        Start.AttachDynamic(true);

        // The push-out from the wall is the capsule radius, and 1.25 times that for feet, e.g. 0.3
        // becomes 0.375.
        float zOffset = inCapsuleRadius;

        if (Effector == _owner.FullBodyIK.solver.leftFootEffector || Effector == _owner.FullBodyIK.solver.rightFootEffector)
        {
            zOffset = inCapsuleRadius * 1.25f;
        }

        //Essentially returns the position where the capsule-cast hits, and the normal of the hit object
        Start.attachPoint.ParentTransform(castTargets[0].point + castTargets[0].normal * zOffset, castTargets[0].transform.rotation);
        _start.relativeSurfaceNormal = Quaternion.Inverse(castTargets[0].transform.rotation) * castTargets[0].normal;
        // check if we are near destination if it is, then don't use it

        if (Start.attachPoint.target.position.NearlyHorizontalDistance(EffectorTarget.parent.DestinationCenter()) < 0.2f)
        {
            return null;
        }
        return Start;
    }

    /// <summary>
    /// Starts at the effector target's parent plus an offset, shifted sideways by the negated
    /// XOffsetFromOriginal of the solver root along the solver's right. It casts along world
    /// forward, not a body axis, for inGroundDistance. A miss returns null, and any hit returns
    /// Start.
    /// </summary>
    public TargetDetail TryHandCrouchToClimb(Vector3 inRayStartOffset, float inGroundDistance, Quaternion inBodyRotation, out bool outNeedPendulum, bool inUseDebug = true)
    {
        outNeedPendulum = false;

        Vector3 rayStart = EffectorTarget.parent.position + inRayStartOffset;

        float currentOffset = XOffsetFromOriginal(_owner.FullBodyIK.transform.position);
        rayStart +=  _owner.FullBodyIK.transform.rotation * (Vector3.right * -currentOffset);
        

        TargetDetail tryResult = Start;

        Vector3 newRayStart = rayStart;


        Vector3 climbDirection = Vector3.forward;
            
        if ((climbDirection).ToRayFromStart(newRayStart).Raycast(out RaycastHit hit, inGroundDistance))
        {
            
            Vector3 hitVector   = hit.normal.XZ() * -1;
            // The wall faces the ray head-on when its flipped horizontal normal is within 15
            // degrees of forward. Then, if the previous hit had no IKAttachPoint, the hand pulls
            // up instead of swinging.
            bool needHardPullUp = hitVector.NearlyAngleAbsolute(climbDirection, 15f);

            if (needHardPullUp && _hit.transform.GetComponent<IKAttachPoint>() == null)
            {
                tryResult.AttachDynamic(true);
            }
            else
            {
                outNeedPendulum = true;
                if (_hit.transform.GetComponent<IKAttachPoint>() != null)
                {
                    tryResult.relativeSurfaceNormal = Quaternion.Inverse(_hit.transform.rotation) * hit.normal.normalized;
                    tryResult.attachPoint.ParentTransform(hit.point, hit.normal);

                    // With an IK attach point the pendulum is only needed while the crouch manager
                    // reports the character is not yet near that point's destination.
                    outNeedPendulum = !_owner.GetComponentInParent<MotionController>().GetManager<CrouchManager>().IsCharacterNearIKDestination(_owner.FullBodyIK.transform.gameObject);

                }
                else
                {
                    tryResult.attachPoint.ParentTransform(hit.point, hit.normal);
                    Quaternion hitRotation =  Quaternion.LookRotation((hit.normal),Vector3.up);
                    // Keeps only yaw, turned 90 degrees from the normal's look direction, e.g. a
                    // normal with yaw 30 gives a rotation of 120 degrees about up.
                    hitRotation.eulerAngles = new Vector3(0f,90f + hitRotation.eulerAngles.y, 0f);
                    tryResult.attachPoint._inversationRelativeRotation =  hitRotation;
                }
            }
            return tryResult;
        }

        return null;
    }

    /// <summary>
    /// The checks run in priority order and each writes its hit into outResult. inFootClimbOk
    /// enables the default platform check. inIgnoreCollisionArea skips other attach points and is
    /// also passed to the pull-up check.
    /// </summary>
    public CastResult TryRaycast(TargetDetail outResult, Vector3 inRayStart, Vector3 inRayDirection, float inDistance, Quaternion inBodyRotation, bool inUseBodyRotation, Vector3 inPostWallRotate, bool inFootClimbOk = false, bool inIgnoreCollisionArea = false)
    {
        if (tryPullingUp(outResult, inRayStart, inRayDirection, inDistance, inBodyRotation, inUseBodyRotation, inPostWallRotate, inIgnoreCollisionArea))
        {
            return CastResult.ClimbCollision;
        }

        if (inFootClimbOk && tryDefaultPlatform(outResult, inRayStart, inRayDirection, inDistance, inBodyRotation, inUseBodyRotation))
        {
            return CastResult.DefaultCollision;
        }

        if (!inIgnoreCollisionArea && tryOtherAttachPoint(outResult, inRayStart, inRayDirection, inDistance, inBodyRotation, inUseBodyRotation))
        {
            return CastResult.OtherCollision;
        }

        return CastResult.NoCollision;
    }

    /// <summary>
    /// Runs the same priority order as TryRaycast, but casts a ray from the midpoint of the two
    /// capsule points.
    /// </summary>
    public CastResult TryCapsuleCast(TargetDetail outResult, Vector3 inCapsulePoint1, Vector3 inCapsulePoint2, float inCapsuleRadius, Vector3 inCastDirection, float inDistance, Quaternion inBodyRotation, bool inUseBodyRotation, Vector3 inPostWallRotate, bool inFootClimbOk = false, bool inIgnoreCollisionArea = false)
    {
        if (tryPullingUp(outResult, (inCapsulePoint1 + inCapsulePoint2) / 2, inCastDirection, inDistance, inBodyRotation, inUseBodyRotation, inPostWallRotate, inIgnoreCollisionArea))
        {
            return CastResult.ClimbCollision;
        }

        if (inFootClimbOk && tryDefaultPlatform((outResult), (inCapsulePoint1 + inCapsulePoint2) / 2, inCastDirection, inDistance, inBodyRotation, inUseBodyRotation))
        {
            return CastResult.DefaultCollision;
        }

        if (!inIgnoreCollisionArea && tryOtherAttachPoint((outResult), (inCapsulePoint1 + inCapsulePoint2) / 2, inCastDirection, inDistance, inBodyRotation, inUseBodyRotation))
        {
            return CastResult.OtherCollision;
        }

        return CastResult.NoCollision;
    }

    /// <summary>
    /// For each of start and next, the position-only delegate is preferred and the
    /// point-and-rotation delegate is the fallback. If either side finds no source, it returns
    /// false before any transform changes. Then the start target goes under the body's start target
    /// and the next target under the start target, both placed at the found positions, with the
    /// effector target under the start target. Start is positioned before next is parented and
    /// positioned, so next's world position is exact. The curve clock restarts from 0.
    /// </summary>
    public bool StartInteraction(GetPointAndRotation inGetStartPointAndRotation, GetPoint inGetStartPosition, GetPointAndRotation inGetNextPointAndRotation, GetPoint inGetNextPosition, TargetDetail inNextTarget, EffectorCurve inCurve)
    {
        bool bResult = true;

        if (inGetStartPosition(out Vector3 outStartPosition))
        {
            GetStartPosition = inGetStartPosition;
        }

        else if (inGetStartPointAndRotation(_start.attachPoint, out outStartPosition, out Quaternion outStartRotation))
        {
            _getStartPointAndRotation = inGetStartPointAndRotation;
        }

        else
        {
            bResult = false;
        }

        if (inGetNextPosition(out Vector3 outNextPosition))
        {
            _getNextTargetPosition = inGetNextPosition;
        }

        else if (inGetNextPointAndRotation(_next.attachPoint, out outNextPosition, out Quaternion outNextRotation))
        {
            GetNextPointAndRotation = inGetNextPointAndRotation;
        }

        else
        {
            bResult = false;
        }

        // if any get position fail, then we need abort
        if (!bResult)
        {
            return false;
        }

        // if any target is missing then we also need abort
        if (null == _start.attachPoint.target)
        {
            return false;
        }

        if (null == _next.attachPoint.target)
        {
            return false;
        }

        // reset our parent before we calculate any spherical lerp.
        _start.attachPoint.target.SetParent(_owner.m_Body.Start.attachPoint.target);
        _start.attachPoint.target.position = outStartPosition;
        _next.attachPoint.target.SetParent(_start.attachPoint.target);
        _next.attachPoint.target.position = outNextPosition;

        _effectorTarget.SetParent(_start.attachPoint.target);

        _toNextTargetLength = Vector3.Distance(outStartPosition, outNextPosition);
        ToNextTarget = inCurve;

        // With a target already held, the effector target snaps onto the start target; otherwise
        // it keeps the bone pose, so the move eases out from where the limb is.
        if (HasTarget)
        {
            _effectorTarget.localPosition = Vector3.zero;
            _effectorTarget.localRotation = Quaternion.identity;
        }

        else
        {
            _effectorTarget.position = _effector.bone.position;
            _effectorTarget.rotation = _effector.bone.rotation;
        }

        return true;
    }

    /// <summary>
    /// The start target copies the effector target's current pose, so the move begins where the
    /// effector is. The next target is placed under inParent at the given pose. Weight targets
    /// become 1 when the start attach succeeds or the check is skipped. Otherwise they keep the
    /// effector's current weights, or drop to 0 while _objectOn is set.
    /// </summary>
    public bool StartInteraction(Transform inParent, Vector3 inTarget, Quaternion inQuaternion, EffectorCurve inCurve, bool inIgnoreStartAttachCheck = false)
    {
        if (null == _effectorTarget)
        {
            return false;
        }

        // reset our parent before we calculate any spherical lerp.
        _start.attachPoint.target.SetParent(_owner.m_Body.Start.attachPoint.target);

        if (inIgnoreStartAttachCheck || _start.AttachDynamic(true))
        {
            _positionWeightLerpTarget = 1f;
            _rotationWeightLerpTarget = 1f;
        }
        else
        {
            _positionWeightLerpTarget = _effector.positionWeight;
            _rotationWeightLerpTarget = _effector.rotationWeight;

            if (_objectOn)
            {
                _positionWeightLerpTarget = _rotationWeightLerpTarget = 0f;
            }
        }

        _isInvertLerpRotation = null;
        _start.attachPoint.target.position = _effectorTarget.position;
        _start.attachPoint.target.rotation = _effectorTarget.rotation;

        _next.attachPoint.target.SetParent(inParent);
        _next.attachPoint.target.position = inTarget;
        _next.attachPoint.target.rotation = inQuaternion;

        _effectorTarget.SetParent(_start.attachPoint.target);

        _toNextTargetLength = Vector3.Distance(_start.attachPoint.target.position, _next.attachPoint.target.position);

        ToNextTarget = inCurve;
        return false;
    }

    /// <summary>
    /// Passes _next as its own destination, so next keeps its current pose and only the start side
    /// and curve are reset.
    /// </summary>
    public bool StartInteraction(EffectorCurve inCurve, bool inIgnoreStartAttachCheck = false, bool inIgnoreNextAttachCheck = false, IsInvertRotation inInvertLerpRotation = null)
    {
        return StartInteraction(_next, inCurve, inIgnoreStartAttachCheck, inIgnoreNextAttachCheck, inInvertLerpRotation);
    }

    /// <summary>
    /// Copies the pose of inTarget's attach target into next and starts a move from the effector's
    /// current pose. It returns whether next may attach dynamically, which is always false while
    /// _objectOn is set; when it is false the effector target snaps to the start target. The
    /// ground-layer test reads utilizedMeshCollision's collider, which must be set unless the next
    /// attach check is skipped.
    /// </summary>
    public bool StartInteraction(TargetDetail inTarget, EffectorCurve inCurve, bool inIgnoreStartAttachCheck = false, bool inIgnoreNextAttachCheck = false, IsInvertRotation inInvertLerpRotation = null)
    {
        if (null == inTarget.attachPoint
            || null == inTarget.attachPoint.target)
        {
            return false;
        }

        // reset our parent before we calculate any spherical lerp.
        _start.attachPoint.target.SetParent(_owner.m_Body.Start.attachPoint.target);

        bool gotTarget = inIgnoreStartAttachCheck || _start.AttachDynamic(true);

        if (gotTarget)
        {
            _positionWeightLerpTarget = 1f;
            _rotationWeightLerpTarget = 1f;
        }
        else
        {
            _positionWeightLerpTarget = _effector.positionWeight;
            _rotationWeightLerpTarget = _effector.rotationWeight;
        }

        _isInvertLerpRotation               = inInvertLerpRotation;
        _start.attachPoint.target.position  = _effectorTarget.position;
        _start.attachPoint.target.rotation  = _effectorTarget.rotation;

        _next.attachPoint.target.position   = inTarget.attachPoint.target.position;
        _next.attachPoint.target.rotation   = inTarget.attachPoint.target.rotation;

        _effectorTarget.SetParent(_start.attachPoint.target);

        bool allowNextDynamicAttach = inIgnoreNextAttachCheck || _next.AttachDynamic(false);
        if (null != _objectOn)
        {
            allowNextDynamicAttach = false;
        }

        if (!allowNextDynamicAttach)
        {
            _effectorTarget.localPosition   = Vector3.zero;
            _effectorTarget.localRotation   = Quaternion.identity;
        }

        if (!inIgnoreNextAttachCheck && (int)UnityLayer.Ground == inTarget.attachPoint.target.GetFirstLayerInParent(inTarget.attachPoint.utilizedMeshCollision._collider))
        {
            // A next target on the ground layer counts as reached at once.
            _reachTarget = true;
        }

        _toNextTargetLength = Vector3.Distance(_start.attachPoint.target.position, _next.attachPoint.target.position);

        ToNextTarget = inCurve;

        return allowNextDynamicAttach;
    }

    /// <summary>
    /// Reset runs first with weight lerp and reparenting, so both targets sit under the body's
    /// start target before the swap. After the swap the effector target follows the old next, and
    /// the IK effector aims at the old start.
    /// </summary>
    public bool TryReverse()
    {
        Reset();
        TargetDetail temp   = _start;
        _start              = _next;
        _next               = temp;
        _effectorTarget.SetParent(_start.attachPoint.target);
        _effector.target    = _next.attachPoint.target;
        return true;
    }

    /// <summary>
    /// Applies the extra curves first, then, while a shift curve is set, overwrites the effector
    /// target position and rotation. After the curve's last key time it raises the reach handler on
    /// every frame, because the clock keeps growing until the curve is replaced. The bone always
    /// ends at the holder position and the effector target rotation.
    /// </summary>
    public void Update()
    {
        MutableDebug.DrawWireCube(this.EffectorTarget, Color.green, 0.06f, 0.06f, 0.06f);

        if (null != _extraCurve)
        {
            _extraCurveTime += Time.deltaTime * _extraCurve.m_DeltaTimeSpeed;

            for (int i = 0; i < _extraCurve.m_ExtraCurve.Length; ++i)
            {
                _extraCurve.m_ExtraCurve[i].Apply(_characterForm, Effector, EffectorTarget, _extraCurveTime);
            }

        }


        MutableDebug.DrawWireCube(this.Effector.bone, Color.blue , 0.06f, 0.06f, 0.06f);
        MutableDebug.DrawWireCube(this.EffectorTarget, Color.green , 0.06f, 0.06f, 0.06f);

        Vector3 		effectorHolderPosition  = Effector.bone.Prefab().position;

        if (_toNextTarget != null)
        {
            // The clock advances before t is read, so the first frame already shows progress.
            _toNextTargetTime += Time.deltaTime * _toNextTarget.m_DeltaTimeSpeed;

            // If the bone is horizontally farther from the start target than the effector target
            // is, t jumps to an end: 1 when reversing, else 0. Otherwise t is the clock over the
            // last key time, clamped, e.g. 0.25s of a 0.5s curve gives 0.5. The curve needs at
            // least one key or the index is -1.
            float t = Effector.bone.position.NearlyHorizontalDistance (EffectorTarget.parent.position) > EffectorTarget.transform.parent.position.NearlyHorizontalDistance (EffectorTarget.position)
                            ? _reverse 
                                ? 1f 
                                : 0f
                            : Mathf.Clamp01 (_toNextTargetTime / _toNextTarget.m_ShiftTarget[_toNextTarget.m_ShiftTarget.length - 1].time);

            if (_start.attachPoint.target == null)
            {
                if (debugBreak)
                {
                LogHelper.DebugColor("green", "_start.attachPoint.target " + _owner.gameObject.name + " Is null");
                }
            }


            // Offset from start along the start-to-next direction, e.g. length 2 and a shift value
            // of 0.5 put the target 1 unit from start; a shift value above 1 overshoots.
            Vector3 toNextTargetResult  = _toNextTarget.m_ShiftTarget.Evaluate(t) * (_next.attachPoint.target.position - _start.attachPoint.target.position).normalized * _toNextTargetLength + _start.attachPoint.target.position;
            
            EffectorTarget.SetPosition (toNextTargetResult);

            float toNextTargetRotationT = t;
            
            EffectorTarget.rotation     = _next.attachPoint.target.rotation;

            // When the invert callback equals the negation of _reverse, the rotation factor runs
            // backward, e.g. 0.3 becomes 0.7.
            if (_isInvertLerpRotation != null && _isInvertLerpRotation() == (!_reverse))
            {
                toNextTargetRotationT = 1f - toNextTargetRotationT;
            }


            Quaternion      startRotation   = _isInvertLerpRotation != null && _isInvertLerpRotation()
                                                ? _next.attachPoint.target.rotation
                                                : _start.attachPoint.target.rotation;

            Quaternion      nextRotation    = _isInvertLerpRotation != null && _isInvertLerpRotation()
                                                ? _start.attachPoint.target.rotation
                                                : _next.attachPoint.target.rotation;

            bool            nextIsUpsideDown    = _isInvertLerpRotation != null && _isInvertLerpRotation()
                                                ? !_next.attachPoint.target.rotation.IsUpsideDown()
                                                : _next.attachPoint.target.rotation.IsUpsideDown();

            Quaternion      targetRotation;

            // If the orientations differ in being upside down, the slerp starts from the inverse
            // of the start rotation.
            if (nextIsUpsideDown == _start.attachPoint.target.rotation.IsUpsideDown())
            {
                targetRotation = startRotation.SlerpUnclamped(nextRotation, _toNextTargetRotation.Evaluate(toNextTargetRotationT));
            }
            else
            {
                targetRotation = Quaternion.Inverse(startRotation).SlerpUnclamped(nextRotation, _toNextTargetRotation.Evaluate(toNextTargetRotationT));
            }

            _effectorTarget.transform.rotation = targetRotation;

            effectorHolderPosition = EffectorTarget.transform.Prefab().position;


            MyDebug.DrawCylinder(this.EffectorTarget.transform.position, Const.UpVector, 0.04f, .35f, Const.RedColor);
            MyDebug.DrawPoint(this._characterForm.position, 0.4f, Const.GreenColor);
            MyDebug.DrawPoint(effectorHolderPosition, 0.25f, Const.YellowColor);

            if (_toNextTargetTime >= _toNextTarget.m_ShiftTarget[_toNextTarget.m_ShiftTarget.length - 1].time)
            {
                if (_reverse)
                {
                    // OverlapsWithinDistance is given a negative distance for the effector target
                    // test here.
                    if (!Effector.bone.position.OverlapsWithinDistance(EffectorTarget.parent.position, 0.35f)
                                      || !EffectorTarget.transform.position.OverlapsWithinDistance(EffectorTarget.parent.position, -0.05f))

                    {
                        if (null != _characterForm.GetComponentInParent<MotionController>())
                        {
                            // Steps the character 0.05 along the direction from the holder
                            // position to the character, and only when it sits under a
                            // MotionController.
                            _characterForm.position = _characterForm.position.MoveMeByLength(_characterForm.position - effectorHolderPosition, 0.05f);
                        }

                        if (!EffectorTarget.transform.position.OverlapsWithinDistance(EffectorTarget.parent.position, -0.05f))
                        {
                            effectorHolderPosition = EffectorTarget.transform.position.MoveMeByLength((effectorHolderPosition - EffectorTarget.transform.position), 0.05f);
                        }                     
                    }
                    else
                    {
                        EffectorTarget.position = effectorHolderPosition;

                        LogHelper.DebugColor("green", "Forward State ");
                    }
                }

                if (EffectorTarget.transform.parent.gameObject.layer != (int)UnityLayer.Ground)
                {
                    Vector3 effectorTargetPosition  = EffectorTarget.transform.position;

                    LogHelper.DebugColor("green",  (_owner.gameObject.name??"Effector") + " ChildObject State: believed to be around " + effectorTargetPosition + " instead of " + Effector.bone.position ?? "Missing");
                }

                if (_reverse)
                {
                    Effector.bone.position = effectorHolderPosition + 0.35f * Effector.target.parent.up;
                    Effector.bone.rotation = Effector.target.parent.rotation;
                }

                if (onReachTargetHandler != null)
                {
                    onReachTargetHandler(this, _start.attachPoint._meshCollision);
                }
            }
        }

        if (null != EffectorTarget)
        {
            Effector.bone.position = effectorHolderPosition;
            Effector.bone.rotation = EffectorTarget.rotation;
        }
    }

    /// <summary>
    /// Re-nests next under start and start under the body's start target. Reset then detaches the
    /// effector target without weight lerp or further reparenting, and the curve clock returns to
    /// 0.
    /// </summary>
    public void TargetOnDisable()
    {
        _start.attachPoint.target.SetParent(_owner.m_Body.Start.attachPoint.target);
        _next.attachPoint.target.SetParent(_start.attachPoint.target);

        Reset(false, false);
        _toNextTargetTime = 0;
        EffectorTarget.localPosition = Vector3.zero;
        EffectorTarget.localRotation = Quaternion.identity;
    }
}
