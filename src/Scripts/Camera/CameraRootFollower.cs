/*
 * Moves and turns this object toward a target Transform with damping, from whichever Unity
 * callback its settings choose. Update or LateUpdate follows according to followUpdate. LateUpdate
 * also follows when a simulation entry has lateUpdate set, reading the player's entries if a
 * player exists and its own otherwise. FixedUpdate follows when one of its own entries has
 * fixedUpdate set. Each callback stores the frame delta in _deltaTime before Follow runs, because
 * GetSmoothTime reads it to advance a fade that shortens smooth time while the target is far away.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using TPCamera;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using AwesomeTechnologies.VegetationSystem;
using TalneRex.Utility;
using System.Runtime.CompilerServices;

namespace TalneRex.Camera
{
	public class CameraRootFollower : MonoBehaviour
	{
		[Serializable]
		public class SimulationBasedFollow
		{
			public PlayerController.SimulationType	simulation;
			public bool				useRagdollState;
			public Player.PuppetRagdollState	ragdollState;
			public bool				update;
			public bool				lateUpdate;
			public bool				fixedUpdate;
			public bool				endOfFrame;
		}

		public enum FollowUpdate
		{
			Update,
			LateUpdate,
			FixedUpdate,
			EndOfFrame
		}

		public SimulationBasedFollow[]	simulationBasedFollows;
		public bool				followPositionX;
		public bool				followPositionY;
		public bool				followPositionZ;
		public bool				followRotationX;
		public bool				followRotationY;
		public bool				followRotationZ;
		public Transform		targetTransform;
		/// <summary>
		/// Compared against a squared distance, so a value of 4 trips once the two points are more
		/// than 2 units apart.
		/// </summary>
		public float			highAttachVelocityThreshold;
		[Tooltip("When the attach Velocity reaches over the threshold, fade smooth time multiplier to 0")]
		public AnimationCurve	highAttachVelocityFade;
		[Tooltip("When the attach Velocity reaches under the threshold, fade smooth time multiplier back to 1")]
		public AnimationCurve	lowAttachVelocityFade;
		public float			smoothTime = 0.15f;
		[Tooltip("Only used when no player is assigned")]
		public FollowUpdate		followUpdate;

		public ActorLink		actorLink;
		public Player			_player;
		public Vector3			_posVelocity;
		public float			_rotVelocityX;
		public float			_rotVelocityY;
		public float			_rotVelocityZ;
		public float			_smoothTimeMultiplier = 1.0f;
		/// <summary>
		/// Fade progress from 0 to 1, shared by both curves, so the low curve starts wherever the
		/// high fade stopped.
		/// </summary>
		public float			_fadeTime;
		public bool				_overThreshold;
		public ThirdPersonCamera _mainCamera;
		public float			_deltaTime;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Awake()
		{
			_player = Player.Instance;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AssignTarget(Transform target)
		{
			targetTransform = target;
			_player = Player.Instance;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ForceTeleport()
        {
			// One ordinary SmoothDamp step toward the current target, not a direct position
			// assignment.
			Follow(targetTransform);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerator WaitForEndOfFrame(Transform target)
		{
			yield return new WaitForEndOfFrame();
			Follow(target);
		}

		#region state_machine
		/// <summary>
		/// Example: with _deltaTime 0.02, each call adds 0.08 to _fadeTime, so 13 calls over the
		/// threshold reach 1. Follow calls this up to four times per step, so the fade advances per
		/// call rather than per frame. After the low fade finishes, the multiplier keeps the low
		/// curve's last value.
		/// </summary>
		float GetSmoothTime(Vector3 inDestination, Vector3 inOrigin)
		{
			float sqrMagnitude = (inDestination - inOrigin).sqrMagnitude;

			if(sqrMagnitude > highAttachVelocityThreshold)
			{
				_fadeTime = Mathf.MoveTowards(_fadeTime, 1, _deltaTime * 4);
				_smoothTimeMultiplier = highAttachVelocityFade.Evaluate(_fadeTime);
				_overThreshold = true;
			}
			else if(_overThreshold)
			{
				_fadeTime = Mathf.MoveTowards(_fadeTime, 1, _deltaTime * 4);
				_smoothTimeMultiplier = lowAttachVelocityFade.Evaluate(_fadeTime);

				if(_fadeTime >= 1)
				{
					_fadeTime = 0;
					_overThreshold = false;
				}
			}

			return smoothTime * _smoothTimeMultiplier;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FixedUpdate()
		{
			Transform target	= targetTransform;
			// Inside FixedUpdate, Unity returns the fixed timestep here, so the fade advances by
			// physics steps.
			_deltaTime			= Time.deltaTime;

			for (int i = 0; i < simulationBasedFollows.Length; i++)
			{
				// Returns at the first flagged entry, so at most one Follow runs per physics step
				// however many entries are flagged.
				if(simulationBasedFollows[i].fixedUpdate)
				{
					if(targetTransform == null)
					{
						return;
					}

					Follow(target);
					return;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update()
		{
			Transform target	= targetTransform;
			_deltaTime			= Time.deltaTime;

			if(followUpdate == FollowUpdate.Update)
			{
				if (targetTransform == null)
				{
					return;
				}

				Follow(target);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LateUpdate()
		{
			Transform target = targetTransform;
			_deltaTime = Time.deltaTime;

			if(targetTransform == null)
			{
				return;
			}

			if (followUpdate == FollowUpdate.LateUpdate)
			{
				Follow(target);
				return;
			}

			// Scans backwards and follows at the first entry with lateUpdate set; the loop bound
			// comes from the same array that is indexed inside.
			for (int i = _player != null ? _player._simulationBasedFollows.Length - 1 : simulationBasedFollows.Length - 1; i >= 0; i--)
			{
				if (_player == null)
				{
					if(simulationBasedFollows[i].lateUpdate)
					{
						Follow(target);
						return;
					}
				}
				else
				{
					if(_player._simulationBasedFollows[i].lateUpdate)
					{
						Follow(target);
						return;
					}
				}	
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Follow(Transform target)
		{
			Vector3 desiredPosition = target.position;
			Vector3 desiredRotation = target.rotation.eulerAngles;

			// Axis masking needs an assigned target, a Rigidbody on the passed target and a
			// non-cinematic actor link; otherwise every axis follows.
			if(targetTransform != null)
			{
				Rigidbody rigidBody = target.GetComponent<Rigidbody>();
				if(rigidBody != null)
				{
					if(!actorLink.cinematicFollower)
					{
						// A masked axis takes the follower's current value, so damping toward it
						// leaves that axis where it is.
						if(!followPositionX)
						{
							desiredPosition.x = transform.position.x;
						}

						if(!followPositionY)
						{
							desiredPosition.y = transform.position.y;
						}

						if(!followPositionZ)
						{
							desiredPosition.z = transform.position.z;
						}

						if(!followRotationX)
						{
							desiredRotation.x = transform.rotation.eulerAngles.x;
						}

						if(!followRotationY)
						{
							desiredRotation.y = transform.rotation.eulerAngles.y;
						}

						if(!followRotationZ)
						{
							desiredRotation.z = transform.rotation.eulerAngles.z;
						}
					}
				}
			}

			Vector3 smoothedDirection = Vector3.SmoothDamp(transform.position, desiredPosition, ref _posVelocity, GetSmoothTime(transform.position, desiredPosition));
			
			float desiredTargetAngleX;
			float desiredTargetAngleY;
			float desiredTargetAngleZ;

			// While the camera looks at a point of interest, the angles copy targetTransform
			// directly, skipping both damping and the axis mask.
			if (!_mainCamera.lookAtPOI)
			{
				// Damping time here comes from the gap between the main camera's angles and the
				// desired ones, not the follower's own angles.
				desiredTargetAngleX = Mathf.SmoothDampAngle(transform.eulerAngles.x, desiredRotation.x, ref _rotVelocityX, GetSmoothTime(_mainCamera.transform.eulerAngles, desiredRotation));
				desiredTargetAngleY = Mathf.SmoothDampAngle(transform.eulerAngles.y, desiredRotation.y, ref _rotVelocityY, GetSmoothTime(_mainCamera.transform.eulerAngles, desiredRotation));
			}
			else
			{
				desiredTargetAngleX = targetTransform.eulerAngles.x;
				desiredTargetAngleY = targetTransform.eulerAngles.y;
			}

			if(_mainCamera.lookAtPOI)
			{
				desiredTargetAngleZ = targetTransform.eulerAngles.z;
			}
			else
			{
				desiredTargetAngleZ = Mathf.SmoothDampAngle(transform.eulerAngles.z, desiredRotation.z, ref _rotVelocityZ, GetSmoothTime(_mainCamera.transform.eulerAngles, desiredRotation));
			}		
			
			transform.position = smoothedDirection;
			// SmoothDampAngle handles the 360 wrap, so moving from 350 toward 10 turns 20 degrees
			// rather than back through 340.
			transform.rotation = Quaternion.Euler(desiredTargetAngleX, desiredTargetAngleY, desiredTargetAngleZ);
		}
		#endregion
	}
}
