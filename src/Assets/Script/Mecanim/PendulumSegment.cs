/*
 * Simulates one swinging segment: a helper CharacterController hangs off a parent point, is pushed
 * by gravity and swing terms, is held to its distance limits, and is measured as an angle. Init
 * creates the helper and stores the reference transform, and StartPendulum seeds the damping and
 * the position. Update runs each step: it first tries to lock onto a building attach point through
 * TryRelativeTarget, and otherwise moves the helper by summed velocity, an optional reposition
 * toward a goal and a rotation-limit constraint. The underscore fields carry state between calls,
 * and Reset clears the lock and the damping history.
 */
using UnityEngine;
using System.Linq;
using System.Runtime.CompilerServices;
using PathologicalGames;
using TalneRex.Data;
using TalneRex.Streaming;

[System.Serializable]
public partial class PendulumSegment {

	[Tooltip("Which character controller we are using for this segment")]
	public CharacterController segmentController;
	
	[Tooltip("Maximum distance from this segement point to the root")]
	public float maxDisToRoot;

	[Tooltip("Minimum distance from this segement point to the root")]
	public float minDisToRoot;
	
	[Tooltip("What kind of rotation limit we want for this segement")]
	public RotationLimit rotationLimit;
	
	[Tooltip("The angle limit between this segment and rotationLimit")]
	public float limitDegree;
	
	[Tooltip("How fast the animation follow the character controller. Bigger number mean slower")]
	public float smoothTime;
	
	[Tooltip("The scale for the x and z swing")]
	public float swingScale;
	
	[Tooltip("How much gravity scale")]
	public float gravityScale;
	
	[Tooltip("We kind of always want to swing forward")]
	public float swingForwardScale;
	
	[Tooltip("How much parent pendulum we want to add to this segment")]
	public float parentPendulumScale;
	
	[Tooltip("How fast to do swing reposition in degree per second for pendulum/climb toward up")]
	public float repositionSpeed;
	
	[Range(0.0f, 1.0f), Tooltip("The reposition degree will change base on current gravity and pendulum swing motion. But this scale will guarantee the minimum reposition toward to goal")]
	public float repositionMinScale;

	/// <summary>
	/// The parent's velocity from the last Update, in units per second based on fixedDeltaTime.
	/// </summary>
	public Vector3 _lastVelocity;
	public Vector3 _lastPosition;
	/// <summary>
	/// The swing angle last measured between the flattened controller-to-parent direction and the
	/// flattened segment edge, in degrees. PendulumController reads it.
	/// </summary>
	public float _pendulumDegree;
	/// <summary>
	/// When its length is above 0.001, the reposition step uses it to find the radius it rotates
	/// around.
	/// </summary>
	public Vector3 _pendulumAround;
	public Vector3 _dampVelocity;
	public Vector3 _dampPosition;
	/// <summary>
	/// The offset from the parent to the damping goal, zeroed by StartPendulum.
	/// </summary>
	public Vector3 _controllerToParent;
	/// <summary>
	/// The building attach point the segment is locked to. Null makes TryRelativeTarget search
	/// afresh.
	/// </summary>
	public AttachPoint _relativePoint;
	public string _relativePointName;
	/// <summary>
	/// The reference transform stored by Init. TryRelativeTarget moves it when a lock is found.
	/// </summary>
	public Transform _controller;

	public Vector3 LastVelocity {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			return _lastVelocity;
		}
	}
	public Vector3 LastPosition {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			return _lastPosition;
		}
	}
	public float PendulumDegree {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			return _pendulumDegree;
		}
	}
	public Vector3 DampPosition {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			return _dampPosition;
		}
	}
	public Vector3 ControllerToParent {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			return _controllerToParent;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Init (string inName, Transform inController) {
		// The helper sits under the spawn pool's disposable parent at the local origin with world
		// identity rotation. Its CharacterController is the moving point the rest of this class
		// drives.
		var parent = new GameObject (inName).transform;
		parent.parent = SpawnPoolMaster.self.disposableParent;
		parent.localPosition = Vector3.zero;
		parent.rotation = Quaternion.identity;
		segmentController = parent.gameObject.AddComponent<CharacterController> ();
		_controller = inController;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Destroy () {
		// Removes the helper object and its controller at once rather than at the end of the
		// frame.
		GameObject.DestroyImmediate (segmentController.gameObject);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Reset () {
		_relativePoint = null;
		_relativePointName = null;

		_dampVelocity = Vector3.zero;
		_dampPosition = Vector3.zero;
		
		_lastVelocity = Vector3.zero;
		_lastPosition = Vector3.zero;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StartPendulum (Player inPlayer, Vector3 inStartPosition, Vector3 inDampStartPosition) {
		segmentController.transform.rotation = Quaternion.identity;
		segmentController.transform.localRotation = Quaternion.identity;
		
		Reset ();
		_dampPosition = inDampStartPosition;
		_lastPosition = inStartPosition;
		segmentController.transform.position = _dampPosition;
		
		// After Reset the damp velocity is zero, so the ray direction is gravity times
		// fixedDeltaTime, pointing straight along gravity. If no building lock is found, the
		// helper is clamped and given one Update with zero parent swing, zero reposition and a
		// zero dead zone.
		if (!TryRelativeTarget (
			    inPlayer, 
			    _lastPosition + inPlayer.cachedNewPosition,
			    Vector3.Lerp (_dampVelocity, Physics.gravity, Time.fixedDeltaTime), 
			    _dampPosition.magnitude
			 )) {
			ClampSegmentPosition(inPlayer.cachedNewPosition + inDampStartPosition, inDampStartPosition.magnitude);
			Update (
				inPlayer,
				inPlayer.bagAttach.position,
				inPlayer.transform.up,
				0,
				0,
				0,
				inPlayer.transform.forward
			);
		}
		
		// The history and the angle are zeroed after seeding so the next Update starts from rest.
		// The damp position and the helper position keep the seeded values.
		_lastVelocity = Vector3.zero;
		_lastPosition = Vector3.zero;
		_pendulumDegree = 0.0f;
		
		_controllerToParent = _pendulumAround = _dampVelocity = Vector3.zero;
	}

#region internal
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool Update (Player inPlayer, Vector3 inParentPosition, Vector3 inParentUp, float inParentPendulumDegree, float inRepositionDegree, float inDeadZoneDegree, Vector3 inHandRight) {
		var goalPosition = inParentPosition + _controllerToParent;
		
		// Moving 0.02 in one step with a fixedDeltaTime of 0.02 gives 1 unit per second.
		var deltaPosition = (inParentPosition - _lastPosition) / Time.fixedDeltaTime;
		_lastVelocity = deltaPosition;
		_lastPosition = inParentPosition;
		
		// Shrinks as parent motion across the controller-to-parent offset grows, and reaches 0
		// once that product times fixedDeltaTime is 1 or more. With a zero offset, as right after
		// StartPendulum, it stays 1.
		var smoothTimeScale = 1.0f - Mathf.Clamp01(Vector3.Cross (_controllerToParent, deltaPosition).magnitude * Time.fixedDeltaTime);
		
		// With fixedDeltaTime 0.02, smoothTime 0.3 and a scale of 0.5, the damping time is 0.17.
		// Its floor is two fixed steps.
		var dampSmoothTime = Mathf.Lerp (Time.fixedDeltaTime * 2, smoothTime, smoothTimeScale);
		_dampPosition = Vector3.SmoothDamp (_dampPosition, goalPosition, ref _dampVelocity, dampSmoothTime);
		
		// The ray direction is the player's bodyToHandOverride evaluated at the parent's offset
		// from the cached safe position along the reference forward, plus a hundredth of the damp
		// length.
		if (TryRelativeTarget (
				inPlayer, 
				inParentPosition + inPlayer.cachedNewPosition,
				inPlayer.bodyToHandOverride.Evaluate_cached (Vector3.Dot(inParentPosition - inPlayer.controller.cachedSafePosition, _controller.forward) + _dampPosition.magnitude / 100), 
				(inParentPosition - goalPosition).magnitude + _dampPosition.magnitude
			 )) {
			return true;
		}
		
		// Sampled before clamping; the summed velocity is added to it further down.
		var segmentPosition = _controller.position;
		if(!ClampSegmentPosition (inParentPosition + inPlayer.cachedNewPosition, minDisToRoot)) {
			return false;
		}
		
		// Lerp clamps its factor, so with fixedDeltaTime 0.02 this keeps 98% of the last velocity
		// and adds 2% of physics gravity.
		var gravity = Vector3.Lerp (_lastVelocity, Physics.gravity, Time.fixedDeltaTime);

		var segmentToParent = (inParentPosition - segmentController.transform.position).normalized;
		// The part of gravity across the segment-to-parent line, which swings the segment rather
		// than stretching it.
		var ignoreForwardGravity = Vector3.ProjectOnPlane (gravity, segmentToParent);
		// Slerps from parent up toward the flattened helper position by swingScale, then scales
		// the result by swingScale again.
		var ignoreForwardPosition = Vector3.Slerp (inParentUp, Vector3.ProjectOnPlane (segmentController.transform.position, segmentToParent).normalized, swingScale) * swingScale;

		var bodyToDefault = (inParentPosition - _dampPosition).normalized;

		if (Application.isEditor) {
			GameMaster.self.DrawRay (segmentController.transform.position, goalPosition - _dampPosition, Color.grey, 60);
			GameMaster.self.DrawRay (segmentController.transform.position, _dampVelocity, Color.grey, 49);
			GameMaster.self.DrawRay (segmentController.transform.position, ignoreForwardGravity, Color.yellow, 42);
			GameMaster.self.DrawRay (segmentController.transform.position, ignoreForwardPosition, Color.green, 21);
			GameMaster.self.DrawRay (segmentController.transform.position, bodyToDefault, Color.magenta, 60);
			GameMaster.self.DrawRay (segmentController.transform.position, gravity, Color.blue, 30);
		}

	#region add default position
			//	calculate default position towards gravity
		var velocity = gravity * gravityScale;
		// Tangential gravity of 0.1 or less adds no parent-swing or forward-swing push, only
		// gravity times gravityScale.
		if (ignoreForwardGravity.magnitude > 0.1f) {
			velocity += ignoreForwardGravity.normalized * parentPendulumScale * inParentPendulumDegree;
			velocity += ignoreForwardPosition * swingForwardScale;
		}
		
		//	Add default to the segmentPosition
		segmentPosition += velocity;
		segmentController.transform.position = segmentPosition;

		//	still, clamp position
		if(!ClampSegmentPosition (inParentPosition, minDisToRoot)) {
			return false;
		}
	#endregion

	#region goal reposition
		// Runs only for a positive degree; PendulumController passes 0 unless reposition was asked
		// for.
		if (inRepositionDegree > 0) {
			var goalVector = (inParentPosition - segmentController.transform.position).normalized;
			var curveVector = segmentController.transform.up;
			var xVector = Vector3.Cross (_lastVelocity, gravity).normalized;
			var paralel = Vector3.Angle (gravity, inParentUp);
			// Skipped while gravity lies within the dead zone of parent up.
			if (paralel >= inDeadZoneDegree) {
				if (_pendulumAround.magnitude > 0.001f) {
					var radius = segmentController.transform.position - (inParentPosition - _pendulumAround);
					var reductionDegree = Vector3.Angle (goalVector, radius.normalized) * (repositionMinScale + inRepositionDegree * (1.0f - repositionMinScale));
					var angle = Vector3.Angle (gravity, inParentUp);
					if (angle > inDeadZoneDegree) {
							var axis = Vector3.Cross (goalVector, gravity).normalized;
							// Turns the averaged gravity-and-goal direction by the angle left
							// beyond the dead zone, scaled by the degree. Max keeps that angle
							// from going negative.
							goalVector = Quaternion.AngleAxis (Mathf.Max(angle - Vector3.Angle(goalVector, inParentUp) - inDeadZoneDegree, 0.0f) * inRepositionDegree, axis) * (gravity + goalVector).normalized;
					} else {
						goalVector = Quaternion.AngleAxis (angle * inRepositionDegree, Vector3.ProjectOnPlane (inParentUp, gravity)) * gravity.normalized;
					}
					
					var projectZVector = Vector3.ProjectOnPlane (curveVector, xVector).normalized;
					var projectGoalVector = Vector3.ProjectOnPlane (goalVector, xVector).normalized;
					// Keeps the radius length and moves a fraction of the way toward the goal each
					// step. With fixedDeltaTime 0.02, repositionSpeed 5 and degree 1, it moves 10%
					// of the way.
					segmentController.transform.position = inParentPosition - Vector3.Slerp (radius.normalized, projectGoalVector, Time.fixedDeltaTime * repositionSpeed * inRepositionDegree) * radius.magnitude;
					// Adds the velocity turned from the curve direction to the goal direction onto
					// itself.
					velocity += Quaternion.FromToRotation (projectZVector, projectGoalVector) * velocity;
				} else {
					// With no known pivot, the goal is parent up turned by the gravity-to-up angle
					// times the degree, about the gravity axis.
					goalVector = Quaternion.AngleAxis (Vector3.Angle (gravity, inParentUp) * inRepositionDegree, gravity.normalized) * inParentUp;
					FixGoalVector (inParentUp, ref curveVector, xVector, paralel, 0.0f, ref goalVector);
					// The sign of the cross product's y picks which side of xVector the goal is
					// projected against.
					var xVectorRotation = Mathf.Sign (Vector3.Cross (inParentUp, gravity).y);
					if (float.IsNaN (xVectorRotation)) {
						xVectorRotation = 1.0f;
					}
					var projectZVector = Vector3.ProjectOnPlane (curveVector, xVector).normalized;
					var projectGoalVector = Vector3.ProjectOnPlane (goalVector, xVectorRotation > 0 ? -xVector : xVector).normalized;
					if (Application.isEditor) {
						GameMaster.self.DrawRay (inParentPosition, curveVector, Color.cyan, 30);
						GameMaster.self.DrawRay (inParentPosition, goalVector, Color.red, 30);
						GameMaster.self.DrawRay (inParentPosition, xVector, Color.black, 30);
					}
					// Places the helper midway between the distance limits: with limits of 0.5 and
					// 1.5 it sits at 1.0 from the parent.
					segmentController.transform.position = inParentPosition - Vector3.Slerp (curveVector, projectGoalVector, Time.fixedDeltaTime * repositionSpeed * inRepositionDegree).normalized * (maxDisToRoot + minDisToRoot) / 2;
					
					var cacheDamping = _dampPosition;
					_dampPosition = segmentController.transform.position;

					velocity += Quaternion.FromToRotation (projectZVector, projectGoalVector) * velocity;
					_dampPosition = cacheDamping;
				}
			}
		}
	#endregion

	#region add degree from rotation limit
		var lastPendulumDegree = _pendulumDegree;
		// Gives up when the helper is within about 0.032 of the parent, before the zero-length
		// edge is normalized.
		if ((segmentController.transform.position - inParentPosition).sqrMagnitude < 0.001f) {
			if (Application.isEditor) {
				Debug.LogWarning("Abort Since We Are Too Close To Center:" + segmentController.gameObject.name);
			}
			return false;
		}
		var edge = (segmentController.transform.position - inParentPosition).normalized;
		// The swing plane normal, taken from the last velocity and gravity.
		var xVector2 = Vector3.Cross (_lastVelocity, gravity).normalized;
		if (Application.isEditor) {
			GameMaster.self.DrawRay (segmentController.transform.position, (_dampPosition - inParentPosition).normalized * 2, Color.white, 15);
			GameMaster.self.DrawRay (segmentController.transform.position, (segmentController.transform.position - inParentPosition).normalized, Color.blue, 15);
			GameMaster.self.DrawRay (segmentController.transform.position, edge, Color.green, 15);
			GameMaster.self.DrawRay (segmentController.transform.position, xVector2, Color.magenta, 15);
		}
		var lastDirection = _pendulumAround.normalized;
		var curveDirection = Vector3.ProjectOnPlane (_controllerToParent.normalized, xVector2);
		var direction = Vector3.ProjectOnPlane (edge, xVector2);
		// The sine from the cross product is clamped to 1 before Asin, so the limit stays between
		// 0 and 90 degrees. The edge is first tilted toward parent up by limitDegree/360 of the
		// way.
		var directionAngle = Mathf.Asin (Mathf.Clamp01 (Vector3.Cross (Vector3.Slerp(edge, inParentUp, limitDegree / 360.0f), xVector2).magnitude)) * Mathf.Rad2Deg;
		var currentAngle = Vector3.Angle(direction, lastDirection);
		// Vector3.Angle gives 0 to 180 here.
		_pendulumDegree = Vector3.Angle (curveDirection, direction);
		// WorldUp has no case of its own and takes the default branch.
		switch (rotationLimit) {
		case RotationLimit.None: {
			break;
		}
		case RotationLimit.ParentUp: {
			// Past the limit, ReduceConstraint pulls the swing back and can change _pendulumAround
			// and the helper.
			if (_pendulumDegree > directionAngle) {
				ReduceConstraint(inParentPosition, xVector2, curveDirection, direction, ref _pendulumAround, ref segmentController, directionAngle);
			} else if (currentAngle < 360.0f - directionAngle) {
				var cross = Vector3.Cross(curveDirection, xVector2).y;
				if (Application.isEditor) {
					Debug.Log(cross);
				}
				// Maps the angle into 0 to 360 by side: 30 degrees with a negative cross y becomes
				// 330.
				_pendulumDegree = cross < 0.0f ? 360.0f - _pendulumDegree : _pendulumDegree;
			}
			break;
		}
		default: {
			if (_pendulumDegree > directionAngle) {
				ReduceConstraint(inParentPosition, xVector2, curveDirection, direction, ref _pendulumAround, ref segmentController, directionAngle);
			}
			break;
		}
		}

			// The previous angle minus the new one, so a move from 20 to 25 gives -5.
			var deltaPendulum = lastPendulumDegree - _pendulumDegree;

	#endregion

	#region add parent pendulum 
		if (Application.isEditor) {
			var segmentForward = Vector3.ProjectOnPlane(segmentController.transform.forward, inParentUp).normalized;
			var segmentToParent2 = (inParentPosition - segmentController.transform.position).normalized;
			GameMaster.self.DrawRay (segmentController.transform.position, segmentForward, Color.green, 30f);
			GameMaster.self.DrawRay (inParentPosition, inParentUp, Color.magenta, 30f);
			GameMaster.self.DrawRay (segmentController.transform.position, segmentToParent2, Color.blue, 30f);
			GameMaster.self.DrawRay (segmentController.transform.position, segmentForward * deltaPendulum, Color.red, 30f);
		}
		// Pushes along the flattened helper forward in proportion to the angle change; a negative
		// change pushes backward.
		velocity += Vector3.ProjectOnPlane (segmentController.transform.forward, inParentUp).normalized * deltaPendulum * parentPendulumScale;
		// Eases the helper's local rotation back toward identity by deltaTime each call.
		segmentController.transform.localRotation = Quaternion.Slerp(segmentController.transform.localRotation, Quaternion.identity, Time.deltaTime);
	#endregion
		
		// The clamp that takes the velocity sets the final position and gives Update its result.
		return ClampSegmentPosition (velocity, inParentPosition, minDisToRoot);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TryRelativeTarget (Player inPlayer, Vector3 inRayStart, Vector3 inRayDirection, float inDistance) {
		if (_relativePoint == null) {
			var backupBuilding = inPlayer.relativeBuilding;
			var position = _controller.position + inRayDirection.normalized * inDistance;
			var ray = new Ray (inRayStart, inRayDirection.normalized);
			var halfDistance = inDistance / 2;
			bool result;
			if (inPlayer.DetectBuilding (
				    ray,
				    true, 
				    out _relativePoint
			     )) {
				_controller.position = ray.GetPoint (-halfDistance);
					result = true;
			} else {
				segmentController.transform.position = _controller.position;
				result = ClampSegmentPosition (position, minDisToRoot);
			}

			inPlayer.relativeBuilding = backupBuilding;
			return result;
		} else {
			var building = _relativePoint.building;
			if (Physics.Raycast (inRayStart, _relativePoint.point - inRayStart, out var hit, inDistance + 0.01f, AttachPoint.attachLimit)) {
				var attachPoint = hit.transform.GetComponent<AttachPoint> ();
				if (attachPoint != null && attachPoint.building == building) {
					_relativePoint = attachPoint;
					// Places the reference transform half the distance from the new point, heading
					// toward the building's origin.
					var position = _relativePoint.point - (_relativePoint.point - building.transform.position).normalized * inDistance / 2;
					_controller.position = position;
					return true;
				}
			}
			if (Physics.Raycast (inRayStart, inRayDirection, out hit, 15, AttachPoint.attachLimit)) {
				var attachPoint = hit.transform.GetComponent<AttachPoint> ();
				if (attachPoint != null) {
					if (attachPoint.building != building) {
						// Tries rays turned by plus half, zero and minus half the swing angle
						// about player forward; i of 0 repeats the unturned ray.
						for (sbyte i = 1; i >= -1; i--) {
							if (Physics.Raycast (inRayStart, 
							                    Quaternion.AngleAxis (_pendulumDegree / 2 * i, inPlayer.transform.forward) * inRayDirection, 
							                    out hit, 
							                    15, 
							                    AttachPoint.attachLimit
								         )) {
								attachPoint = hit.transform.GetComponent<AttachPoint> ();
								if (attachPoint != null) {
									if (attachPoint.building == building) {
										_relativePoint = attachPoint;
										var position = _controller.position;
										position = new Ray (inRayStart, inRayDirection).GetPoint (-inDistance / 2);
										_controller.position = position;
										return true;
									}
								}
							}
						}
						if (attachPoint != null && attachPoint.building != building) {
							var ray = new Ray (inRayStart, 
							                   Quaternion.AngleAxis (inPlayer.repositionVariables.axis.sqrMagnitude < 0.01f ? -90 : 
					                                inPlayer.repositionVariables.degree, 
					                                inPlayer.repositionVariables.axis
					                        ) * inRayDirection);
							if (!Physics.Raycast (ray, 15, AttachPoint.attachLimit)) {
								// When the reposition ray also hits nothing, the reposition
								// variables go back to -90 degrees around a zero axis. The lock is
								// kept but false is returned.
								inPlayer.repositionVariables.degree = -90;
								inPlayer.repositionVariables.axis = Vector3.zero;
								Debug.LogWarning("Different building and not reachable");
							}
						}
						return false;
					}
				}
			}
			_relativePoint = null;
			_relativePointName = null;
			return false;
		}
	}
#endregion

	/// <summary>
	/// Chooses how Update limits the swing angle; None applies no limit.
	/// </summary>
	public enum RotationLimit {
		None = 0,
		WorldUp = 1,
		ParentUp = 2,
	}
}
