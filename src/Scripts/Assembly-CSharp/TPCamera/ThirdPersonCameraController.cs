/*
 * Each LateUpdate runs in a fixed order. It advances a pending yaw reset and a field of view
 * transition, and it turns the orbit by this frame's input. It then places the camera on an orbit
 * around FollowTarget, pulls it in front of anything it hits, adds shake and aims it at the chosen
 * look target. The setters and coroutines below only write fields that this pass reads on its next
 * frame. IntoInventoryLerp saves the orbit that ExitInventoryLerp returns to, so it must run
 * first.
 */
using System;
using System.Collections;
using FluffyUnderware.Curvy;
using UnityEngine;

namespace TPCamera
{
	// A third person camera rig: orbits its target from LateUpdate at the boom length, turned by input,
	// with side offset, look limits, shakes and field of view transitions.
	public partial class ThirdPersonCameraController : MonoBehaviour
	{
		public enum CollisionMode { DontMove, CollisionMove }

		public enum LookMode { Free, Locked, Unlocked }

		[Serializable]
		public class FrostSettings
		{
			public float frostAmount;
			public float vignetteIntensity;
		}

		// Moves the camera toward a target transform over time.
		[Serializable]
		public class CameraAnimator
		{
			public Transform targetTransform;

			public void SetTargetTransform(Transform inTarget) { targetTransform = inTarget; }
		}

		/// <summary>
		/// Awake sets this, and OnDestroy clears it only when the destroyed rig is the one held.
		/// </summary>
		public static ThirdPersonCameraController inst;

		[Header("Targets")]
		public Transform target;
		public Transform releasedTarget;
		public Transform player;
		public Transform thirdPersonEffectorTarget;
		public Transform CamTarget;
		public Transform LookAtTarget;
		public Transform pointOfInterest;
		public Transform aims;
		public Transform controlTable;
		public Camera MainCamera;
		public Behaviour camAnimator;
		public CameraAnimator animator = new CameraAnimator();
		public CurvySpline Spline;
		public AlignToSpline camAlignMode;

		[Header("Orbit")]
		public float boomLength = 5f;
		[Tooltip("Yaw around the target in degrees")]
		public float offsetXZ;
		[Tooltip("Height of the orbit, 0 level with the target and 1 straight above")]
		public float orbitHeightPercent = 0.25f;
		public float minLookDownAngle = -70f;
		public float maxLookDownAngle = 85.9f;
		public float Sensitivity = 1f;
		public Vector2 unlockMouseSpeed = new Vector2(120f, 90f);
		public LookMode lookMode;
		public float lookAtAngle;
		public float poiSpeed = 6f;
		public bool clampMovement;
		public bool allowCursorPositionRotation = true;
		public bool robust;
		public float lockOnExitByDistance = 30f;
		public CollisionMode _cameraCollisonMode = CollisionMode.CollisionMove;
		public LayerMask collisionLayers = ~0;
		public float collisionRadius = 0.2f;
		public int _activeController;
		public bool _autoRotate = true;
		public bool _externalControl;
		public bool Manual;

		[Header("Side Offset")]
		public float sideOffsetAmount;
		public float sideOffsetLeftRight = 0.5f;
		public bool facingRight = true;

		[Header("Field Of View")]
		public float FOV = 60f;
		public float fovLerpTime = 0.5f;
		/// <summary>
		/// A negative value means no transition is running, and LateUpdate puts -1 back once FOV
		/// reaches the target.
		/// </summary>
		public float _fovTarget = -1f;
		public float _fovSpeed;

		[Header("Shake")]
		public float shakeScale = 1f;
		public float _shakeTime;
		public float _shakeStrength;

		[Header("Inventory")]
		public float inventoryLerpTime = 0.5f;
		public float inventoryOffsetXZ = 90f;
		public float inventoryOrbitHeightPercent = 1f;
		public float inventoryBoomLength = 4f;
		public bool lerpMoving;
		public float _savedOffsetXZ;
		public float _savedOrbitHeightPercent;
		public float _savedBoomLength;

		public string lockOnTargetBlackboardValue;
		public Transform lockOnTargetInit;
		public string lockOnReference;

		public FrostSettings frost = new FrostSettings();
		public Vector2 _turnInput;
		/// <summary>
		/// NaN means no reset is pending, and LateUpdate sets NaN again once the yaw arrives.
		/// </summary>
		public float _resetYaw = float.NaN;

		// What the rig places and turns: its camera (among its children), else the rig itself.
		public Transform CamTransform { get { return MainCamera != null ? MainCamera.transform : transform; } }
		/// <summary>
		/// Falls back from CamTarget to target to player. When all three are null, LateUpdate skips
		/// placing the camera.
		/// </summary>
		public Transform FollowTarget { get { return CamTarget != null ? CamTarget : target != null ? target : player; } }

		// The player's own rig stays inst, whatever rig wakes after it (the hook's, photo mode's), and places the game's camera;
		// another rig places the camera among its children.
		public void Awake()
		{
			bool playersRig = GetComponent<Player>() != null;
			if (inst == null || playersRig)
				inst = this;
			if (MainCamera == null)
				MainCamera = playersRig ? Camera.main : GetComponentInChildren<Camera>();
		}

		public void OnDestroy()
		{
			if (inst == this)
				inst = null;
		}

		public void LateUpdate()
		{
			float dt = Time.deltaTime;
			if (!float.IsNaN(_resetYaw))
			{
				// Turns at 360 degrees a second, so swinging from 0 to 180 takes half a second.
				offsetXZ = Mathf.MoveTowardsAngle(offsetXZ, _resetYaw, 360f * dt);
				if (Mathf.Approximately(Mathf.DeltaAngle(offsetXZ, _resetYaw), 0f))
					_resetYaw = float.NaN;
			}

			// A value given through Turn() is used for this one frame; otherwise the mouse axes
			// are read.
			if (_turnInput == Vector2.zero)
				_turnInput = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
			// In Locked mode input is ignored unless Manual is set.
			if (Manual || lookMode != LookMode.Locked)
			{
				offsetXZ += _turnInput.x * unlockMouseSpeed.x * Sensitivity * dt;
				// The height is in units of 90 degrees, so the degree change is divided by 90. For
				// example, input 1 at speed 90 with dt 0.02 gives 1.8 degrees, which lowers the
				// height by 0.02, kept within -1 to 1.
				orbitHeightPercent = Mathf.Clamp(orbitHeightPercent - _turnInput.y * unlockMouseSpeed.y * Sensitivity * dt / 90f, -1f, 1f);
			}
			// Cleared every frame, so a caller must call Turn each frame to keep turning.
			_turnInput = Vector2.zero;

			if (_fovTarget >= 0f)
			{
				FOV = Mathf.MoveTowards(FOV, _fovTarget, _fovSpeed * dt);
				if (Mathf.Approximately(FOV, _fovTarget))
					_fovTarget = -1f;
			}
			if (MainCamera != null)
				MainCamera.fieldOfView = FOV;
			// The camera effects' field of view overrides (a cutscene's) win over the rig's own.
			if (CameraEffectsManager.Avaliable)
				CameraEffectsManager.Inst.UpdateCamera();

			Transform follow = FollowTarget;
			// External control still gets the field of view updates but leaves placement to
			// someone else.
			if (follow == null || _externalControl)
				return;

			// A height of 0.25 gives 22.5 degrees of pitch, while 1 would give 90 and is clamped
			// to 85.9.
			float pitch = Mathf.Clamp(orbitHeightPercent * 90f, minLookDownAngle, maxLookDownAngle);
			Quaternion orbit = Quaternion.Euler(pitch, offsetXZ, 0f);
			// Shifts the pivot along the orbit's right by the signed side offset; with
			// sideOffsetAmount at 0 there is no shift.
			Vector3 pivot = follow.position + orbit * Vector3.right * sideOffsetLeftRight * sideOffsetAmount;
			Vector3 desired = pivot - orbit * Vector3.forward * boomLength;

			RaycastHit hit;
			Vector3 toCamera = desired - pivot;
			// Hits on the followed character's own hierarchy are ignored so they do not pull the
			// camera in. The length check skips the cast when the camera sits on the pivot.
			if (_cameraCollisonMode == CollisionMode.CollisionMove && toCamera.sqrMagnitude > 0f
				&& Physics.SphereCast(pivot, collisionRadius, toCamera.normalized, out hit, toCamera.magnitude, collisionLayers)
				&& !hit.transform.IsChildOf(follow.root))
				desired = pivot + toCamera.normalized * hit.distance;

			// Each frame of a shake takes a fresh random offset within a radius of strength times
			// shakeScale.
			if (_shakeTime > 0f)
			{
				_shakeTime -= dt;
				desired += UnityEngine.Random.insideUnitSphere * _shakeStrength * shakeScale;
			}

			// The smoothing factor is 10 times dt, about 0.17 of the remaining gap per frame at 60
			// frames a second.
			CamTransform.position = robust ? Vector3.Lerp(CamTransform.position, desired, Mathf.Clamp01(10f * dt)) : desired;
			// The lock-on check runs only when no LookAtTarget is set, and it can end the lock as
			// a side effect.
			Transform lockOn = LookAtTarget == null ? LockOnTarget(follow) : null;
			Transform look = LookAtTarget != null ? LookAtTarget : lockOn != null ? lockOn : pointOfInterest != null ? pointOfInterest : follow;
			Vector3 forward = look.position - CamTransform.position;
			// Skips aiming when the look target sits on the camera, where the direction has no
			// length.
			if (forward.sqrMagnitude > 0.0001f)
			{
				Quaternion lookRotation = Quaternion.LookRotation(forward, Vector3.up);
				// A point of interest is turned to at poiSpeed times 60 degrees a second, so the
				// default 6 gives 360.
				CamTransform.rotation = pointOfInterest != null && LookAtTarget == null
					? Quaternion.RotateTowards(CamTransform.rotation, lookRotation, poiSpeed * 60f * dt)
					: lookRotation;
			}
			// The rig the game's camera is switched to (ThirdPersonCamera.ApplyController) carries the view.
			Camera view = ThirdPersonCamera.instance != null && ThirdPersonCamera.instance.activeController == this ? ThirdPersonCamera.instance.Camera : null;
			if (view != null && view.transform != CamTransform)
				view.transform.SetPositionAndRotation(CamTransform.position, CamTransform.rotation);
		}

		public Quaternion GetYRotation()
		{
			return Quaternion.Euler(0f, CamTransform.eulerAngles.y, 0f);
		}

		public void Turn(Vector2 inInput) { _turnInput = inInput; }
		public void BeginManualMode() { Manual = true; _autoRotate = false; }
		public void EndManualMode() { Manual = false; }
		public void DisableK_ExternalControl() { _externalControl = false; }

		public void ResetCamera()
		{
			Transform follow = FollowTarget;
			// Without a follow target the reset keeps the current yaw.
			ControlledReset(follow != null ? follow.eulerAngles.y : offsetXZ);
		}

		// Swings the camera back behind the given yaw.
		public void ControlledReset(float inYaw) { _resetYaw = inYaw; }

		public void SetFacingRight(bool inRight)
		{
			facingRight = inRight;
			// Only the sign follows the facing; the magnitude is kept.
			sideOffsetLeftRight = Mathf.Abs(sideOffsetLeftRight) * (inRight ? 1f : -1f);
		}

		public void SetSideOffsetAmount(float inAmount) { sideOffsetAmount = inAmount; }

		public void PlayShake() { Shake(0.3f, 0.05f); }
		public void MedSteadyShake() { Shake(1f, 0.1f); }

		/// <summary>
		/// A new shake never shortens or weakens a running one. For example, 0.2 s at 0.1 followed
		/// by Shake(0.3, 0.05) gives 0.3 s at 0.1.
		/// </summary>
		public void Shake(float inTime, float inStrength)
		{
			_shakeTime = Mathf.Max(_shakeTime, inTime);
			_shakeStrength = Mathf.Max(_shakeTime > 0f ? _shakeStrength : 0f, inStrength);
		}

		// Puts the camera on the point of its spline nearest the animator's target.
		public void SetSplinePosition()
		{
			if (Spline == null || animator.targetTransform == null)
				return;
			Vector3 goal = animator.targetTransform.position;
			Vector3 best = CamTransform.position;
			float bestSqr = float.MaxValue, length = Spline.Length;
			// Checks 33 evenly spaced samples including both ends, so the result is the nearest
			// sample rather than the exact nearest point.
			for (int i = 0; i <= 32; i++)
			{
				Vector3 p = Spline.InterpolateByDistance(length * i / 32f);
				float sqr = (p - goal).sqrMagnitude;
				if (sqr < bestSqr)
				{
					bestSqr = sqr;
					best = p;
				}
			}
			CamTransform.position = best;
		}

		public void TransitionFov(float inFov, float inSpeed)
		{
			_fovTarget = inFov;
			// The sign is dropped and the value scaled by 10, so TransitionFov(30, 2) moves 20
			// degrees a second.
			_fovSpeed = Mathf.Abs(inSpeed) * 10f;
		}

		public IEnumerator LerpFov(float inFov)
		{
			float from = FOV;
			// When fovLerpTime is 0 or less the loop is skipped and FOV jumps straight to the
			// target.
			for (float t = 0f; t < fovLerpTime; t += Time.deltaTime)
			{
				FOV = Mathf.Lerp(from, inFov, t / fovLerpTime);
				yield return null;
			}
			FOV = inFov;
		}

		// Puts the camera at the given yaw right away, for a behaviour that resets the view.
		public void PlayResetCameraBehavior(int inBehavior, Quaternion inRotation, int inPriority, int inBlend, bool inInstant, float inDelay)
		{
			_activeController = inBehavior;
			offsetXZ = inRotation.eulerAngles.y;
			// Clears any pending reset so LateUpdate does not swing away from the new yaw.
			_resetYaw = float.NaN;
			enabled = true;
		}

		public IEnumerator IntoInventoryLerp()
		{
			// These are the values ExitInventoryLerp returns to.
			_savedOffsetXZ = offsetXZ;
			_savedOrbitHeightPercent = orbitHeightPercent;
			_savedBoomLength = boomLength;
			enabled = true;
			yield return Lerp(inventoryOffsetXZ, inventoryOrbitHeightPercent, inventoryBoomLength);
		}

		public IEnumerator ExitInventoryLerp()
		{
			yield return Lerp(_savedOffsetXZ, _savedOrbitHeightPercent, _savedBoomLength);
			// The rig stops updating once the orbit is restored.
			enabled = false;
		}

		IEnumerator Lerp(float inOffsetXZ, float inOrbitHeight, float inBoom)
		{
			lerpMoving = true;
			float fromXZ = offsetXZ, fromHeight = orbitHeightPercent, fromBoom = boomLength;
			// k stays below 1 inside the loop, so the final values are set exactly after it.
			for (float t = 0f; t < inventoryLerpTime; t += Time.deltaTime)
			{
				float k = t / inventoryLerpTime;
				// LerpAngle takes the short way round, so 350 to 90 passes through 0 and covers
				// 100 degrees.
				offsetXZ = Mathf.LerpAngle(fromXZ, inOffsetXZ, k);
				orbitHeightPercent = Mathf.Lerp(fromHeight, inOrbitHeight, k);
				boomLength = Mathf.Lerp(fromBoom, inBoom, k);
				yield return null;
			}
			offsetXZ = inOffsetXZ;
			orbitHeightPercent = inOrbitHeight;
			boomLength = inBoom;
			lerpMoving = false;
		}

		// Keeps this controller active while the other camera stays within the distance of it.
		public IEnumerator ControllerDistanceCheck(float inDistance, ThirdPersonCameraController inOther)
		{
			enabled = true;
			// Ends when the other rig is destroyed or moves out of range, and then this rig
			// disables itself.
			while (inOther != null && Vector3.Distance(inOther.CamTransform.position, CamTransform.position) < inDistance)
				yield return null;
			enabled = false;
		}
	}
}
