/*
 * Runs the player's fall state from animator state callbacks. Init caches the player and resets
 * two animator floats. FSMStyleEnter resets per-fall counters, then either queues a fall sound or
 * turns toward the camera, and deforms terrain near the hands and body. FSMStyleUpdate writes the
 * turn, momentum and jump-fall blend parameters every frame. Once normalized time passes the
 * no-control window, each update calls TryClimb, which looks for a direct hand grab and otherwise
 * falls back to SideClimb for a pendulum swing. Hand targets written onto the player during the
 * fall are cleared again in FSMStyleExit.
 */
using Kit;
using UnityEngine;

public class FallBehavior : FSMBehavior
{
	[Tooltip("After how many seconds of fall time that player start turn to camera direction? Don't make this less than 0.2, because climb to land directly doesn't want to face camera direction at all")]
	public float fallStartTurnTime;
	[Tooltip("The length of the fall animation in seconds, to turn the fall start time into the state's normalized time.")]
	public float fallTimeInSecond;
	[Tooltip("The animator parameter for the fall turn.")]
	public AnimatorParameter animParameterFallTurn;
	/// <summary>
	/// Animator float set from the grounded flag; while the player is critical and the Skydive
	/// mission is not active, it is set from remaining temporary HP instead (see FSMStyleUpdate).
	/// </summary>
	public AnimatorParameter animParameterFallMomentum;
	[Tooltip("How far away we can check and grab to climb in meter for dynamic object?")]
	public float dynamicReachDistance;
	[Tooltip("How far away we can check and grab to climb in meter for static object?")]
	public float staticReachDistance;
	[Tooltip("The left hand original offset from character transform position in character space for falling to climb. Negative z means the character can reach behind.")]
	public Vector3 climbLeftHandOriginal;
	[Tooltip("The right hand original offset from character transform position in character space for falling to climb. Negative z means the character can reach behind.")]
	public Vector3 climbRightHandOriginal;
	[Tooltip("The total time for jump fall")]
	public float totalJumpFallTime;
	[Tooltip("The animator parameter for the blend between forward jump fall and regular fall.")]
	public AnimatorParameter animParameterJumpFallTime;

	public float fallTimeForScream;
	public float fallDistanceForScream;
	public float fallMagnitudeForScream;

	public float sphereCastSize;
	public float inAirMoveSpeed;
	/// <summary>
	/// Radius passed to both terrain deform calls on fall entry, one around the point between the
	/// hands and one around the player position.
	/// </summary>
	public float nearDeformRadius;

	/// <summary>
	/// Queued on entry when a climb is not attempted, and on the first failed auto-climb frame when
	/// the global TryClimb check returns false.
	/// </summary>
	public PoolNames.MasterAudioSound fallStartSound;

	public Player m_player;
	public bool m_hasLanded;
	/// <summary>
	/// Counts TryClimb calls that found neither a grab nor a side swing since the state was
	/// entered; only the first such call turns the player toward the camera.
	/// </summary>
	public int _tryClimbFrame;
	public bool _soundPlayed;
	/// <summary>
	/// Blend value from 0 to 1 between forward jump fall and regular fall, written to
	/// animParameterJumpFallTime every update.
	/// </summary>
	public float _jumpFallTime;
	/// <summary>
	/// Smoothed vertical input, updated only after the no-control window and handed to TryToClimb
	/// when a grab is found.
	/// </summary>
	public float _targetAxisY;

	/// <summary>
	/// The explicit cast throws if the character is not a Player, and every state callback below
	/// goes through m_player, so Init has to run before them.
	/// </summary>
	public override void Init(Character inCharacter)
	{
		base.Init(inCharacter);
		m_player = (Player)inCharacter;

		// Both floats go back to their defaults, so a new fall does not start with the turn or
		// momentum left over from a previous one.
		animator.SetFloat(animParameterFallTurn.Hash, animParameterFallTurn.defaultValue);
		animator.SetFloat(animParameterFallMomentum.Hash, animParameterFallMomentum.defaultValue);
	}

	public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		_tryClimbFrame = 0;
		_soundPlayed = false;

		m_player.isSidePushFalling = false;

		// Entering from Climb or Glide starts the blend at 1, which skips the forward jump fall;
		// any other entry starts at 0 and ramps up in FSMStyleUpdate.
		if (m_player.m_previousState == EnumCharacterState.Climb ||
			m_player.m_previousState == EnumCharacterState.Glide)
		{
			_jumpFallTime = 1f;
		}
		else
		{
			_jumpFallTime = 0f;
		}

		// If climbing cannot be tried or the player was not pushing input, only the fall sound is
		// queued. Otherwise the character snaps to the camera's yaw before any grab check runs.
		if (m_player.gameModeContoroller.CanTryClimb() == false || m_player.wasTryingToMove == false)
		{
			m_player.AddMasterAudioSoundToPlayQueue(fallStartSound);
		}
		else
		{
			var targetRotation = m_player.CameraController.GetYRotation();
			m_player.TurnToFaceTarget(targetRotation, true);
		}

		// The player's climb hand offsets are rotated by the character's yaw, the two hands are
		// averaged, and the world position is added. The result is a world-space point between the
		// hands.
		var rotationVectors = m_player.characterCoreTransformDetail.TransformVectorsWithYawRotate(m_player.climbLeftHandOriginal, m_player.climbRightHandOriginal, m_player.climbLegHeight);
		var handCenter = (rotationVectors.leftHand + rotationVectors.rightHand) / 2f + m_player.transform.position;

		// Terrain is deformed at the hand center and at the player position with the same fixed
		// arguments, except while swimming.
		var deform = !m_player.isSwimming;
		if (deform)
		{
			TerrainRendering.DeformPathObject(handCenter, 7f, nearDeformRadius);
			TerrainRendering.DeformPathObject(m_player.transform.position, 7f, nearDeformRadius);
		}
	}

	public override void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Get the turning angle to add to fall
		var projectVelocityOnRightVector = Vector3.Dot(m_player.movementHandler.velocity, m_player.characterCoreTransformDetail.right);
		// Sideways velocity, measured along the character's right vector, drives the turn blend at
		// a scale of 0.2. For example, 5 units to the right gives 1 and 5 to the left gives -1.
		animator.SetFloat(animParameterFallTurn.Hash, projectVelocityOnRightVector * 0.2f);

		// A moment of momentum based on whether the player has there foot pushed down on the ground.
		if (m_player.IsCritical() == false || MISSION_STATE.GetState("Skydive") == MISSION_STATE_TYPE.ACTIVE)
			animator.SetFloat(animParameterFallMomentum.Hash, m_player.isGrounded ? 15f : 0f);
		else
		{
			// Critical branch: less temporary HP gives a higher momentum target. HP 4 gives 25, 3
			// gives 40, 2 gives 60 and 1 gives 80; any other value, including 0, gives 0.
			float targetMomentumValue = 0f;
			switch (m_player.currentTempHp)
			{
				case 4: targetMomentumValue = 25f; break;
				case 3:	targetMomentumValue = 40f; break;
				case 2:	targetMomentumValue = 60f; break;
				case 1:	targetMomentumValue = 80f; break;
				default: targetMomentumValue = 0f; break;
			}

			// The current animator value is read back and blended toward the target with factor
			// 0.5 through AsymptoticAverage, rather than set outright as in the non-critical
			// branch.
			float currValue = animator.GetFloat(animParameterFallMomentum.Hash);
			currValue = MathUtilities.AsymptoticAverage(currValue, targetMomentumValue, 0.5f);
			animator.SetFloat(animParameterFallMomentum.Hash, currValue);
		}

		// The blend only advances while the state's first loop is playing. Time.deltaTime /
		// totalJumpFallTime makes it reach 1 after totalJumpFallTime seconds; with 0.5 s at 60 fps
		// that adds about 0.033 per frame, and Min holds it at 1.
		if (stateInfo.normalizedTime < 1)
		{
			_jumpFallTime += Time.deltaTime / totalJumpFallTime;
			_jumpFallTime = Mathf.Min(1, _jumpFallTime);
		}
		animator.SetFloat(animParameterJumpFallTime.Hash, _jumpFallTime);

		// Calculate how far deep we are in the fall state
		float tryClimbThreshold = fallStartTurnTime / fallTimeInSecond;
		float fallNormalizedTime = stateInfo.normalizedTime - tryClimbThreshold; // Get the time in the state not including the no control time. Used for brackets in the tryclimb condition
		if (fallNormalizedTime > 0)
		{
			// A Lerp factor of 0.9 moves 90% of the way to the current vertical stick value each
			// frame, so _targetAxisY trails input by very little.
			_targetAxisY = Mathf.Lerp(_targetAxisY, m_player.InputAxis.y, 0.9f);

			// This runs on every frame past the threshold, handing the scream fall-time setting to
			// the player.
			m_player.TrySetMaxFallTimeForSound(fallTimeForScream);

			TryClimb(false);
		}
	}

	/// <summary>
	/// Returns true when a direct grab or a side swing target is found. With inTestOnly true it
	/// returns right after finding one, before TryRange, TryToClimb or TryPendulum run. The failure
	/// branch still counts the frame and can turn the player in test mode too.
	/// </summary>
	public bool TryClimb(bool inTestOnly)
	{
		// Hand targets are built from the climb offsets at the player position. The left hand's XZ
		// distance feeds the direct search, and the midpoint of both hands feeds SideClimb.
		var temp_leftHand = m_player.GetHandTargetForRetargetingOnHandTransform(AvatarIKGoal.LeftHand, climbLeftHandOriginal, m_player.defaultClimbYOffset, m_player.characterCore.up, m_player.transform.position);
		var temp_rightHand = m_player.GetHandTargetForRetargetingOnHandTransform(AvatarIKGoal.RightHand, climbRightHandOriginal, m_player.defaultClimbYOffset, m_player.characterCore.up, m_player.transform.position);

		// Squared horizontal distance from the player to the left hand target; OnlyXZ drops the
		// height difference before squaring.
		var handCenterDistDotSqr = (m_player.transform.position - temp_leftHand.position).OnlyXZ().sqrMagnitude;

		var throwaway1 = new Vector3();
		var throwaway2 = new Vector3();
		var throwawayFloat1 = new float();

		var throwaway = new EffectorAction.TargetDetail();
		var throwaway2Target = new EffectorAction.TargetDetail();
		var throwaway3Target = new EffectorAction.TargetDetail();
		var throwstuff = new Vector4();

		// Single-hand search for the left hand from half a unit above the player position, limited
		// to the climbable layer mask. The swim state and inTestOnly are forwarded.
		if (m_player.TryFindNearestEffector(
			AvatarIKGoal.LeftHand,
			climbLeftHandOriginal,
			m_player.defaultClimbYOffset,
			m_player.transform.position + Vector3.up * 0.5f /* 0.5 for hand center */ ,
			handCenterDistDotSqr,
			m_player.defaultSphereCast.magnitude,
			false,
			m_player.layoutDetail.climbableLayerMask,
			ref throwaway,
			ref throwaway2Target,
			ref throwaway,
			ref throwaway3Target,
			ref throwaway,
			ref throwaway,
			ref throwaway1,
			ref throwawayFloat1,
			ref throwaway2,
			ref throwstuff,
			0.5f,
			false,
			false,
			0.05f,
			11f,
			!m_player.isSwimming,
			inTestOnly
			))
		{
			if (inTestOnly == true)
			{
				return true;
			}
			// TryRange runs with 0 before TryToClimb receives the smoothed vertical input; the
			// assert only logs when that input is zero and does not stop the climb.
			m_player.TryRange(0f, inTestOnly);
			UnityEngine.AssertHelper.AssertOnlyLog(_targetAxisY != 0f, "Should not have no input", "Alex");
			m_player.TryToClimb(_targetAxisY);
			return true;
		}
		else
		{
			var tempLeftHand = new EffectorAction.TargetDetail();
			var tempRightHand = new EffectorAction.TargetDetail();
			var distanceSqr = Mathf.Infinity;

			// No direct grab was found, so a side swing is tried from the midpoint of both hand
			// targets using the character core's current rotation. The distance starts at infinity
			// and is overwritten only on success.
			if (SideClimb(m_player.characterCore.rotation, (temp_leftHand.position + temp_rightHand.position) / 2f, ref tempLeftHand, ref tempRightHand, ref distanceSqr, inTestOnly))
			{
				if (inTestOnly == true)
				{
					return true;
				}
				// Start pendulum swing in the air.
				m_player.LeftHandTargetDetail = tempLeftHand;
				m_player.rightHandTargetDetail = tempRightHand;
				m_player.TryPendulum();
				return true;
			}
			else
			{
				// Auto climb when next to a wall when trying to climb
				_tryClimbFrame++;

				// The counter is reset only in FSMStyleEnter, so the camera turn, the
				// stick-running input and the possible fall sound happen once per fall, on the
				// first failed call.
				if (_tryClimbFrame == 1)
				{
					if (!GlobalSettings.Instance.TryClimb(m_player.characterController))
					{
						m_player.AddMasterAudioSoundToPlayQueue(fallStartSound);
					}
					var playerTargetRotation = m_player.CameraController.GetYRotation();
					m_player.SetInputAxisStickRunning();
					m_player.TurnToFaceTarget(playerTargetRotation, true);
				}
			}
		}

		// Reached only on failure paths: test mode and real mode both return earlier on success.
		return false;
	}

	// Swings in the air to the side
	public bool SideClimb(
		Quaternion inTargetBodyRotaion,
		Vector3 inHandCenter,
		ref EffectorAction.TargetDetail ioTempLeftHand,
		ref EffectorAction.TargetDetail ioTempRightHand,
		ref float ioTempDistanceSqr,
		bool inTestOnly
		)
	{
		// Right side test
		EffectorAction.TargetDetail temp1 = new EffectorAction.TargetDetail();
		// SideClimb runs up to four searches. A paired right-side search comes first. If it fails,
		// a single left-hand search with the inverse body rotation and a paired left-side search
		// follow. A single right-hand search with the inverse rotation runs whenever the paired
		// left one did not succeed. The ref outputs are written only on success and never in test
		// mode. The two TargetDetails here are filled from the climb offsets rotated by
		// inTargetBodyRotaion at the player position.
		EffectorAction.TargetDetail temp2 = new EffectorAction.TargetDetail();

		m_player.GetHandTargetForRetargetingOnHandTransform(
			climbLeftHandOriginal,
			m_player.defaultClimbYOffset,
			inTargetBodyRotaion,
			transform.position,
			out temp1.hand,
			out temp1.referenceHand,
			out temp1.temporaryReferenceHand,
			out temp1.referenceVariance,
			out temp1.raycastHit,
			out temp1.parent,
			out temp1.parentHand,
			out temp1.parentVariance
		);

		m_player.GetHandTargetForRetargetingOnHandTransform(
			climbRightHandOriginal,
			m_player.defaultClimbYOffset,
			inTargetBodyRotaion,
			transform.position,
			out temp2.hand,
			out temp2.referenceHand,
			out temp2.temporaryReferenceHand,
			out temp2.referenceVariance,
			out temp2.raycastHit,
			out temp2.parent,
			out temp2.parentHand,
			out temp2.parentVariance
		);

		// Squared XZ distances: the first is between the two hand targets, and the next two are
		// from the player to each hand. All three feed the searches below.
		var rightHandCenterDistDotSqr = (temp1.hand.position - temp2.hand.position).OnlyXZ().sqrMagnitude;
		var leftHandCenterDistDotSqr_right = (transform.position - temp1.hand.position).OnlyXZ().sqrMagnitude;
		var rightHandCenterDistDotSqr_right = (transform.position - temp2.hand.position).OnlyXZ().sqrMagnitude;

		var right1 = false;
		var right2 = false;

		var throwStuff = new Vector3();
		var throwStuff2 = new Vector3();
		var throwStuff3 = new float();

		Vector4 throwaway;
		// Paired search: both hands are searched in one call. The left target's results go back
		// into temp1 and the right's into temp2, and the doubled extended maximum Y distance is
		// passed along.
		if (m_player.TryFindNearestEffector(
			climbLeftHandOriginal,
			m_player.defaultClimbYOffset,
			transform.position + Vector3.up * 0.5f /* 0.5 for hand center */ ,
			leftHandCenterDistDotSqr_right,
			m_player.sphereCast.magnitude,
			temp1,
			rightHandCenterDistDotSqr,
			m_player.sphereCast.magnitude,
			false,
			m_player.layoutDetail.climbableLayerMask,
			out temp1.hand,
			out temp1.referenceHand,
			out temp1.temporaryReferenceHand,
			out temp1.parent,
			out temp1.parentHand,
			out temp1.raycastHit,
			out temp1.referenceVariance,
			out throwStuff,
			out throwStuff3,
			out throwStuff2,
			out throwaway,
			0.5f,
			temp2.hand,
			climbRightHandOriginal,
			m_player.defaultClimbYOffset,
			transform.position + Vector3.up * 0.5f /* 0.5 for hand center */ ,
			rightHandCenterDistDotSqr_right,
			m_player.sphereCast.magnitude,
			temp1,
			rightHandCenterDistDotSqr,
			m_player.sphereCast.magnitude,
			false,
			m_player.layoutDetail.climbableLayerMask,
			out temp2.hand,
			out temp2.parent,
			out temp2.parentHand,
			out temp2.raycastHit,
			out temp2.referenceHand,
			out temp2.temporaryReferenceHand,
			out temp2.referenceVariance,
			out throwStuff,
			out throwStuff3,
			out throwStuff2,
			out throwaway,
			0.5f,
			m_player.defaultClimbExtendedMaximumYDistanceDouble,
			out var _,
			!m_player.isSwimming,
			inTestOnly
			))
		{
			right1 = true;
		}

		var temp1_2 = new EffectorAction.TargetDetail();
		var temp2_2 = new EffectorAction.TargetDetail();

		// Left side if right side test did not succeed
		if (right1 == false
			&& m_player.CanTryToClimbHand(
			climbLeftHandOriginal,
			m_player.defaultClimbYOffset,
			Quaternion.Inverse(inTargetBodyRotaion),
			transform.position,
			out temp1_2))
		{
			// Refines the candidate from CanTryToClimbHand with a single-hand search. Its options
			// follow the player's grounded state, the disable-on-try-climb flag and the custom
			// sphere-cast offsets.
			if (m_player.TryFindNearestEffector(
				climbLeftHandOriginal,
				m_player.defaultClimbYOffset,
				transform.position + Vector3.up * 0.5f /* 0.5 for hand center */ ,
				leftHandCenterDistDotSqr_right,
				m_player.sphereCast.magnitude,
				false,
				m_player.layoutDetail.climbableLayerMask,
				out temp1_2.hand,
				out temp1_2.referenceHand,
				out temp1_2.temporaryReferenceHand,
				out temp1_2.parent,
				out temp1_2.parentHand,
				out temp1_2.raycastHit,
				out temp1_2.referenceVariance,
				out throwStuff,
				out throwStuff3,
				out throwStuff2,
				out throwaway,
				0.5f,
				m_player.isGrounded,
				m_player.disableOnTryClimb,
				m_player.customSphereCastYMinusOffset,
				m_player.customSphereCastClimbBackwardAdditionalDistance,
				m_player.isGrounded == false,
				inTestOnly
				))
			{
				right2 = true;
			}
		}

		var left1 = false;
		var left2 = false;

		// After a failed right-side test, temp1 and temp2 are rebuilt from the offsets, because
		// the search's out arguments have already overwritten them.
		if (right1 == false)
		m_player.GetHandTargetForRetargetingOnHandTransform(
			climbLeftHandOriginal,
			m_player.defaultClimbYOffset,
			inTargetBodyRotaion,
			transform.position,
			out temp1.hand,
			out temp1.referenceHand,
			out temp1.temporaryReferenceHand,
			out temp1.referenceVariance,
			out temp1.raycastHit,
			out temp1.parent,
			out temp1.parentHand,
			out temp1.parentVariance
		);

		if (right1 == false)
		m_player.GetHandTargetForRetargetingOnHandTransform(
			climbRightHandOriginal,
			m_player.defaultClimbYOffset,
			inTargetBodyRotaion,
			transform.position,
			out temp2.hand,
			out temp2.referenceHand,
			out temp2.temporaryReferenceHand,
			out temp2.referenceVariance,
			out temp2.raycastHit,
			out temp2.parent,
			out temp2.parentHand,
			out temp2.parentVariance
		);

		// Squared hand-to-hand XZ distance; if right1 succeeded, it is taken from the search
		// results still held in temp1 and temp2.
		var leftHandCenterDistDotSqr = (temp1.hand.position - temp2.hand.position).OnlyXZ().sqrMagnitude;

		// The paired left-side search is skipped when the right-side paired search succeeded.
		if (right1 == false && m_player.TryFindNearestEffector(
			climbLeftHandOriginal,
			m_player.defaultClimbYOffset,
			transform.position + Vector3.up * 0.5f /* 0.5 for hand center */,
			leftHandCenterDistDotSqr_right,
			m_player.sphereCast.magnitude,
			temp1,
			rightHandCenterDistDotSqr_right,
			m_player.sphereCast.magnitude,
			false,
			m_player.layoutDetail.climbableLayerMask,
			out temp1.hand,
			out temp1.referenceHand,
			out throwStuff,
			out temp1.parent,
			out temp1.parentHand,
			out temp1.raycastHit,
			out temp1.referenceVariance,
			out temp1.temporaryReferenceHand,
			out throwStuff3,
			out throwStuff2,
			out throwaway,
			0.5f,
			temp2.hand,
			climbRightHandOriginal,
			m_player.defaultClimbYOffset,
			transform.position + Vector3.up * 0.5f /* 0.5 for hand center */ ,
			rightHandCenterDistDotSqr_right,
			m_player.sphereCast.magnitude,
			temp1,
			leftHandCenterDistDotSqr,
			m_player.sphereCast.magnitude,
			false,
			m_player.layoutDetail.climbableLayerMask,
			out temp2.hand,
			out temp2.parent,
			out temp2.parentHand,
			out temp2.raycastHit,
			out temp2.referenceHand,
			out throwStuff,
			out temp2.referenceVariance,
			out temp2.temporaryReferenceHand,
			out throwStuff3,
			out throwStuff2,
			out throwaway,
			0.5f,
			m_player.defaultClimbExtendedMaximumYDistanceDouble,
			out var _,
			!m_player.isSwimming,
			inTestOnly
			))
		{
			left1 = true;
		}

		var temp1_3 = new EffectorAction.TargetDetail();
		var temp2_3 = new EffectorAction.TargetDetail();

		// Right side if left side test did not succeed
		if (
			left1 == false &&
			m_player.CanTryToClimbHand(climbRightHandOriginal, m_player.defaultClimbYOffset, Quaternion.Inverse(inTargetBodyRotaion), transform.position, out temp2_3))
		{
			if (m_player.TryFindNearestEffector(
				climbRightHandOriginal,
				m_player.defaultClimbYOffset,
				transform.position + Vector3.up * 0.5f /* 0.5 for hand center */ ,
				rightHandCenterDistDotSqr_right,
				m_player.sphereCast.magnitude,
				false,
				m_player.layoutDetail.climbableLayerMask,
				out temp2_3.hand,
				out temp2_3.parent,
				out temp2_3.parentHand,
				out temp2_3.raycastHit,
				out temp2_3.referenceHand,
				out temp2_3.temporaryReferenceHand,
				out temp2_3.referenceVariance,
				out throwStuff,
				out throwStuff3,
				out throwStuff2,
				out throwaway,
				0.5f,
				m_player.isGrounded,
				m_player.disableOnTryClimb,
				m_player.customSphereCastYMinusOffset,
				m_player.customSphereCastClimbBackwardAdditionalDistance,
				m_player.isGrounded == false,
				inTestOnly
				))
			{
				left2 = true;
			}
		}

		// Starts true and is cleared only when none of the four searches succeeded.
		var pendulum = true;

		// If we found any climb target then return
		if (right1 || right2 || left1 || left2)
		{
			if (inTestOnly == true)
			{
				return pendulum;
			}

			// Priority is right1, then right2, then left1, then left2. The single-hand cases copy
			// one candidate into both outputs. The distance is the full 3D squared distance from
			// the player to the chosen hand.
			if (right1)
			{
				ioTempLeftHand = temp1;
				ioTempRightHand = temp2;
				ioTempDistanceSqr = (transform.position - temp1.hand.position).sqrMagnitude;
			}
			else if (right2)
			{
				ioTempLeftHand = temp1_2;
				ioTempRightHand = temp1_2;
				ioTempDistanceSqr = (transform.position - temp1_2.hand.position).sqrMagnitude;
			}
			else if (left1)
			{
				ioTempLeftHand = temp1;
				ioTempRightHand = temp2;
				ioTempDistanceSqr = (transform.position - temp2.hand.position).sqrMagnitude;
			}
			else
			{
				ioTempLeftHand = temp2_3;
				ioTempRightHand = temp2_3;
				ioTempDistanceSqr = (transform.position - temp2_3.hand.position).sqrMagnitude;
			}
		}
		else
		{
			pendulum = false;
		}

		return pendulum;
	}

	/// <summary>
	/// Casts a line of length 1 from the player along its velocity against the climb-terrain and
	/// interior layers. A hit whose normal points downward (dot with up below 0) pushes along the
	/// normal at 2.5. Any other hit pushes back against the motion at 2, and no hit pushes back at
	/// 4. A zero velocity normalizes to the zero vector, so the push is zero too.
	/// </summary>
	public void SmallPushFromCollision()
	{
		var direction = m_player.velocity.normalized;

		var upHit = TerrainRendering.LinecastGetHit(new Ray(m_player.transform.position, direction), 1, LayerMasks.terrainClimb | LayerMasks.interiorSection);

		if (upHit.Hit == true)
		{
			var dot = Vector3.Dot(upHit.Normal, Vector3.up);

			// Only logs; an exactly horizontal normal falls into the push-back branch.
			UnityEngine.AssertHelper.AssertOnlyLog(dot != 0, "Dot should not be zero!", "Alex");

			if (dot < 0) m_player.rigidbodyExpanded.AddImpact(upHit.Normal * 2.5f, 1f);
			else m_player.rigidbodyExpanded.AddImpact(-direction * 2, 1f);
		}
		else
		{
			m_player.rigidbodyExpanded.AddImpact(-m_player.velocity.normalized * 4, 1f);
		}
	}

	public override void FSMStyleExit()
	{
		// Clears both hand targets on exit.
		m_player.LeftHandTargetDetail = new EffectorAction.TargetDetail();
		m_player.rightHandTargetDetail = new EffectorAction.TargetDetail();
	}
}
