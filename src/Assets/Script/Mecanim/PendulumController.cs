/*
 * Drives a player's swing through two pendulum segments, one from body to hand and one from foot
 * to body, and the move from that swing into climbing. Init must run first, since it builds each
 * segment's helper controller and stores the player that every later call reads. StartPendulum
 * then seeds both segments from the cached pivot, ManualUpdate turns the player and advances the
 * hand segment each step, and Stopping resets both segments and the cached data. FootTryToClimb
 * checks the foot segment's attach point, then registers foot and transform effector actions that
 * carry the body toward the climb pose.
 */
using UnityEngine;
using System.Linq;
using System.Runtime.CompilerServices;
using TalneRex.Streaming;
using PathologicalGames;

public partial class PendulumController : MonoBehaviour {
	
	[Tooltip("Pendulum semgent from body to hand")]
	public PendulumSegment bodyToHand;
	
	[Tooltip("Pendulum segment from foot to body")]
	public PendulumSegment footToBody;
	
	[Tooltip("what's the IK position weight for the body effector")]
	public float bodyIKPositionWeight;
	
	[Tooltip("How fast we want to rotate the player while in pendulum")]
	public float rotationSpeed;
	
	[Tooltip("How many degree to consider reach reposition goal")]
	public float repositionDeadZoneDegree;
	
	public float footReachDistance;

	/// <summary>
	/// Curves for the effector actions built in the internal FootTryToClimb: the first two drive
	/// the left and right foot, and the third moves and turns the player transform.
	/// </summary>
	[SerializeField] public EffectorCurve _pendulumToClimbFirstFootCurve;
	[SerializeField] public EffectorCurve _pendulumToClimbSecondFootCurve;
	[SerializeField] public EffectorCurve _pendulumToClimbTransformCurve;

	public Player _player;
	/// <summary>
	/// Set by StartPendulum and cleared by Stopping.
	/// </summary>
	public bool _penduluming;
	public Vector3 _relativeLeftHandToFoot;
	public Vector3 _relativeRightHandToFoot;
	/// <summary>
	/// Both foot target caches are cleared together by ClearCache, which Stopping calls.
	/// </summary>
	public EffectorAction.TargetDetail _cacheLeftFoot;
	public EffectorAction.TargetDetail _cacheRightFoot;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Init (Player inPlayer) {
		// Both segments take the body bone as their reference transform, and the names label the
		// helper objects each segment creates.
		bodyToHand.Init ("BodyToHand", inPlayer.controller.bones.body);
		footToBody.Init ("FootToBody", inPlayer.controller.bones.body);
		_player = inPlayer;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnDestroy () {
		bodyToHand.Destroy ();
		footToBody.Destroy ();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StartPendulum () {
		// Offsets are measured from the cached pivot: the hand or foot bone gives the raw start
		// and the cached new position gives the damped start, so each segment begins where the
		// limb currently hangs.
		bodyToHand.StartPendulum (
			_player,
			_player.controller.bones.hand_L.position - _player.controller.cachedPivotPosition, 
			_player.controller.cachedNewPosition - _player.controller.cachedPivotPosition
		);
		footToBody.StartPendulum (
			_player,
			_player.controller.bones.foot_L.position - _player.controller.cachedPivotPosition, 
			_player.controller.cachedNewPosition - _player.controller.cachedPivotPosition
		);
		_penduluming = true;
	}
                       
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool ManualUpdate (bool inReposition) {
		var currentPendulumDegree = bodyToHand.PendulumDegree;
		var deltaDegree = currentPendulumDegree - bodyToHand._pendulumDegree;

		// The cross product's magnitude is |gravity| times the sine of the angle to player up.
		// With the default 9.81 gravity it gives 0 when the player is exactly upright and 9.81
		// when up is perpendicular to gravity.
		var gravityMagnitude = Vector3.Cross (Physics.gravity, _player.transform.up).magnitude;
		var gravityScale = bodyToHand.gravityScale * gravityMagnitude;
		// In the same way, only the part of momentum across the player's up axis feeds the forward
		// swing scale.
		var positionMagnitude = Vector3.Cross (_player.transform.up, _player.momentum).magnitude;
		var velocityScale = bodyToHand.swingForwardScale * positionMagnitude;
		// Falls from 1 to 0 as momentum grows to 1: momentum 0.25 gives 0.75, and any momentum of
		// 1 or more gives 0.
		var rotationScale = 1.0f - Mathf.Clamp01(_player.momentum.magnitude);
	
		// The sign of deltaDegree picks which side axis is crossed with momentum, and a positive y
		// in the result counts as swinging forward.
		var isMovingForward = Vector3.Cross (deltaDegree > 0 ? -_player.transform.right : _player.transform.right, _player.momentum).y > 0.0f;
		if (Application.isEditor) {
			GameMaster.self.DrawRay (_player.controller.cachedPivotPosition, (deltaDegree > 0 ? _player.transform.right : -_player.transform.right) * 3, Color.red, 30);
			GameMaster.self.DrawRay (_player.controller.cachedPivotPosition, _player.momentum * 3, isMovingForward ? Color.cyan : Color.yellow, 30);
		}
		// The goal angle adds the delta scaled three ways to the current angle: by rotation scale,
		// by velocity scale only while moving forward, and by gravity scale.
		var goalDegree = currentPendulumDegree + deltaDegree * rotationScale + (isMovingForward ? deltaDegree * velocityScale : 0.0f) + deltaDegree * gravityScale;
	
		// Turns from the current angle to the goal angle about player forward; the rotation is
		// applied on top of the view rotation.
		var deltaQuaternion = Quaternion.AngleAxis (goalDegree, _player.transform.forward) * Quaternion.Inverse(Quaternion.AngleAxis (currentPendulumDegree, _player.transform.forward));
		_player.currentViewRotation = deltaQuaternion * _player.currentViewRotation;
		var newForward = Vector3.ProjectOnPlane (_player.currentViewRotation * Vector3.forward, _player.transform.forward);
		
		if (Application.isEditor) {
			GameMaster.self.DrawRay (_player.transform.position, _player.transform.right * 0.5f, Color.red, 30);
			GameMaster.self.DrawRay (_player.transform.position, _player.transform.forward * 0.5f, Color.green, 30);
			GameMaster.self.DrawRay (_player.transform.position, _player.transform.up * 0.5f, Color.blue, 30);
		}

		// Eases toward the new facing by deltaTime times rotationSpeed each call instead of
		// snapping.
		_player.transform.rotation = Quaternion.Slerp (_player.transform.rotation, Quaternion.LookRotation (newForward, _player.transform.up), Time.deltaTime * rotationSpeed);
		
		var repositionDegree = 0.0f;
		if (inReposition) {
			// For a unit goalToClimb, the reposition degree is the sine of the angle between it
			// and the flattened head direction, times the dead zone. At 90 degrees with a dead
			// zone of 10 it gives 10, and when they are aligned it gives 0, which turns reposition
			// off in the segment.
			var headForward = Vector3.ProjectOnPlane (_player.head.transform.forward, _player.transform.up).normalized;
			repositionDegree = Vector3.Cross (_player.goalToClimb, headForward).magnitude * repositionDeadZoneDegree;
		}
		
		// Advances the hand segment with the bag attach point as its parent and the foot segment's
		// angle as the parent swing. The side axis is chosen by the sign of the current angle, and
		// the segment's success flag becomes the result.
		return bodyToHand.Update (_player, _player.bagAttach.position, _player.transform.up, footToBody.PendulumDegree, repositionDegree, repositionDeadZoneDegree, currentPendulumDegree > 0.0f ? _player.transform.right : -_player.transform.right);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool FootTryToClimb (out bool outAutoPendulum, bool inUseCacheAsFallback, float inAnimStateTime = 0) {
		Vector3 leftPoint;
		if (LeftFootStartPoint (out leftPoint)) {
			Vector3 rightPoint;
			if (RightFootStartPoint (out rightPoint)) {
				bodyToHand.Update (_player, _player.bagAttach.position, _player.transform.up, footToBody.PendulumDegree, 0.0f, repositionDeadZoneDegree, _player.transform.rotation * Vector3.right);
				var bodyTransform = _player.penduluming ? _player.pendulumController.bodyToHand.segmentController.transform : _player.controller.bones.body;
				Quaternion newBodyRotation;
				GetClimbPointAndRotation (footToBody.SynchronizedDown(), out leftPoint, out newBodyRotation);
				return FootTryToClimb (out outAutoPendulum, newBodyRotation, bodyTransform.position, leftPoint, inAnimStateTime);
			} else {
				// The assignment sets the out flag and also yields false as the return value.
				return outAutoPendulum = false;
			}
		} else {
			return outAutoPendulum = false;
		}
	}

#region internal
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool FootTryToClimb (out bool outAutoPendulum, Quaternion inNewBodyRotation, Vector3 inBodyPosition, Vector3 inNewBodyPosition, float inAnimStateTime) {
		outAutoPendulum = false;
		// Gives 1 when the cached up delta points straight up, 0 at 90 degrees and down to -1
		// beyond that; 45 degrees gives 0.5.
		var planeRight = 1.0f - Vector3.Angle(Vector3.up, _player.controller.cachedRelativeUpDelta) / 90.0f;

		var normalizedRight = _player.controller.cachedRelativeUpDelta.normalized;
		// Slerp clamps its factor, so a delta tilted past 90 degrees keeps its own direction, and
		// an upright delta turns fully to world up flattened across it.
		var goalUp = Vector3.Slerp (normalizedRight, Vector3.ProjectOnPlane (Vector3.up, normalizedRight).normalized, planeRight);

		var onPlaneDirection = _player.transform.right;
		var planeRotation = Quaternion.LookRotation (Vector3.Cross (onPlaneDirection, Vector3.up), Vector3.up);
		// Keeps only the roll (Euler z) of the new body rotation relative to the plane facing, and
		// drops its yaw and pitch.
		var relative = Quaternion.Inverse (planeRotation) * inNewBodyRotation;
		relative = Quaternion.AngleAxis (relative.eulerAngles.z, Vector3.forward);
		var goalRotation = planeRotation * relative;
		EffectorAction footToClimb = new EffectorAction (_pendulumToClimbFirstFootCurve, _pendulumToClimbSecondFootCurve, goalUp);
		EffectorAction transformAction = new EffectorAction ();

		// The transform action is tried only after the feet register. In between, the body bone is
		// snapped to the animator's hips rotation, so the move by goalUp starts from the animated
		// pose.
		if (footToClimb.Register (
			_player.controller.cachedSolver,
			_player.controller.bones.foot_L,
			_player.controller.bones.foot_R,
			inBodyPosition,
			inNewBodyPosition,
			planeRotation,
			goalRotation,
			inAnimStateTime
			)) {
			_player.controller.bones.body.rotation = _player.controller.cachedAnimator.GetBoneTransform (HumanBodyBones.Hips).rotation;
			if (transformAction.Register (_pendulumToClimbTransformCurve, _player.transform, _player.transform.position, _player.transform.position + goalUp, _player.transform.rotation, goalRotation.normalized, inAnimStateTime)) {
				return true;
			} else {
				return outAutoPendulum = false;
			}
		} else {
			return outAutoPendulum = false;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandNewRotation (Vector3 inUp, EffectorAction inEffectorAction) {
		bodyToHand.Reset ();
		Vector3 hand;
		Quaternion handRotation;
		if(GetClimbPointAndRotation(bodyToHand.SynchronizedDown(), out hand, out handRotation)) {
			var right = Vector3.Cross(inUp, handRotation * Vector3.forward).normalized;
			var rotation = Quaternion.LookRotation (Vector3.Cross (right, inUp), inUp);
				inEffectorAction.target.rotation = rotation;
				inEffectorAction.target.position = Quaternion.Inverse (inEffectorAction.target.rotation) * (inEffectorAction.targetStartPosition - hand) + bodyToHand.segmentController.transform.position;
				if (Application.isEditor) {
					DrawPoint(bodyToHand.segmentController.transform.position, Vector3.one * 0.1f, Color.cyan, 5);
					DrawPoint(inEffectorAction.target.position, Vector3.one * 0.1f, Color.red, 5);
				}
		}
	}
#endregion

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearCache () {
		_cacheLeftFoot = null;
		_cacheRightFoot = null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Stopping () {
		bodyToHand.Reset ();
		_penduluming = false;
		footToBody.Reset ();
		_relativeLeftHandToFoot = Vector3.zero;
		_relativeRightHandToFoot = Vector3.zero;
		ClearCache ();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool LeftFootStartPoint (out Vector3 outPoint) {
		return GetClimbPointAndRotation(footToBody.SynchronizedDown(), out outPoint, out Quaternion footRotation);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool RightFootStartPoint (out Vector3 outPoint) {
		return GetClimbPointAndRotation (footToBody.SynchronizedDown(), out outPoint, out Quaternion footRotation);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool GetClimbPointAndRotation (AttachPoint inAttachPoint, out Vector3 outPoint, out Quaternion outRotation) {
		var footPosition = footToBody.segmentController.transform.position;
		var forward = Vector3.ProjectOnPlane (footToBody.segmentController.transform.forward, _player.transform.up).normalized;
		var up = footPosition - _player.transform.position;
		var down = inAttachPoint.point - _player.transform.position;
		
		var goalUp = Vector3.Slerp (Vector3.up, 
		                                (down.normalized - Vector3.up).normalized, 
		                                Mathf.Clamp01 (Vector3.ProjectOnPlane (down, _player.transform.up).magnitude * GameMaster.self.parameters.UpFactor)).normalized;
		outRotation = Quaternion.LookRotation (forward, goalUp);
		outRotation = Quaternion.AngleAxis (outRotation.eulerAngles.z, Vector3.forward);
		var inClimbZone = inAttachPoint.InClimbZone ();
		outPoint = footPosition;
		return inClimbZone;
	}
}
