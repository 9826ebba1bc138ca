/*
 * Drives one Final IK full-body effector per IKGroup during an attack animation so that a hand or
 * foot tracks a point found by raycast. Awake caches the peak of each position curve. On entry,
 * each group whose triggerName matches the state records wall-clock start and end times and seeds
 * its effector from the solver's IK position. Each update evaluates the fade curves against
 * elapsed time, adjusts height, raycasts from the solver root toward the IK position and moves the
 * solver target to the hit. Once tracking locks without reaching the actor whose iD is 1, it fades
 * the weights out and clears the matching ikReset flag. Exit snaps back any group that never
 * locked.
 */
using System;
using System.Runtime.CompilerServices;
using RootMotion.FinalIK;
using UnityEngine;

public partial class FadeFBBIKBehavior : BaseBehavior
{
    /// <summary>
    /// Each group is matched to the current state by triggerName, so several groups can serve
    /// different states that share this behaviour.
    /// </summary>
    public IKGroup[] ikGroups;

    /// <summary>
    /// Looked up again on every matching entry, and then used by update and exit.
    /// </summary>
    public FadeFBBIK _fadeFBBIK;

    public enum IKTarget
    {
        LeftHand,
        RightHand,
        LeftFoot,
        RightFoot,
    }

    [Serializable]
    public partial class IKGroup
    {
        [Tooltip("Make this the same name as the trigger that is setup.")]
        public string triggerName;
        [Tooltip("What part of the body to effect.")]
        public IKTarget target;
        [Tooltip("If set to false the attack will aim at the target object to start, and aim at the player when the player is in the trigger. If true the attack won't use any IK at all unless the player is in the trigger before the first IK keyframe.Tip: Set false if you want the attack to always IK to the Target Object")]
        public bool requirePlayerInTrigger;
        [Tooltip("If this animation state exits early for any reason, thisdetermines how fast to fade IK weight to 0.")]
        public float fadeOutIkWeightTimeOnEarlyExit;

        [Tooltip("Make sure the curve starts at a value of 0 and ends at a value of 0 (with a small amount of time at 0 on both sides of the curve). Don't extend it fully to the start and end times of 0 and 1 if not neccessary.1 value = full IK position weight but a value 0.8 is usually high enough for IK tracking.")]
        public AnimationCurve ikPositionFade;
        [Tooltip("A percentage based on the IK Position Fade. If 0 the height of the IK target will be used when ever the position fade is over 0. If 1 the height of the IK Effector will always be used. In between will perform a blend, > 0.5 is a shorter blend.")]
        [Range(0, 1)]
        public float fadeHeightThreshold;
        [Tooltip("An height offset of the final position, if the foot or fist is going into the ground raise this.")]
        public float heightOffsetFromTarget;
        [Tooltip("Make sure the curve starts at a value of 0 and ends at a value of 0 (with a small amount of time at 0 on both sides of the curve). Don't extend it fully to the start and end times of 0 and 1 if not neccessary.1 value = full ik rotation. Don't set a curve if you aren't using this.")]
        public AnimationCurve ikRotationFade;
        [Tooltip("The normalized time the attack will start tracking the player")]
        [Range(0, 1)]
        public float startTrackingTime;
        [Tooltip("On Start Tracking Time this particle will spawn at the IK point where the hand will smash")]
        public PoolNames.PoolManagerObj startTrackingParticle;
        [Tooltip("The normalized time the attack will stop tracking the player")]
        [Range(0, 1)]
        public float stopTrackingTime;

        /// <summary>
        /// startTime and endTime are Time.time values, so the curves follow wall time rather than
        /// the animator's normalized time.
        /// </summary>
        [HideInInspector]
        public float startTime;
        [HideInInspector]
        public float endTime;
        /// <summary>
        /// Becomes true once tracking locks, either on a hit past stopTrackingTime or on a hit on
        /// the iD 1 actor. After that no more raycasts are made for this group.
        /// </summary>
        [HideInInspector]
        public bool raycasted;
        [HideInInspector]
        public bool finished;
        [HideInInspector]
        public bool playerInTrigger;
        [HideInInspector]
        public bool spawnedTrackingParticle;
        /// <summary>
        /// The highest key value of ikPositionFade, filled in by Awake. It rescales curve values
        /// into 0 to 1 for the height blend.
        /// </summary>
        [HideInInspector]
        public float maxPositionWeight;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        for (int i = 0; i < ikGroups.Length; ++i)
        {
            IKGroup ikGroup = ikGroups[i];
            ikGroup.playerInTrigger = false;

            // Because the field starts at 0 and only Mathf.Max is applied, a curve whose keys are
            // all negative leaves the peak at 0.
            for (int j = 0; j < ikGroup.ikPositionFade.keys.Length; ++j)
            {
                Keyframe key = ikGroup.ikPositionFade.keys[j];
                ikGroup.maxPositionWeight = Mathf.Max(key.value, ikGroup.maxPositionWeight);

            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        for (int i = 0; i < ikGroups.Length; ++i)
        {
            IKGroup ikGroup = ikGroups[i];
            // Only groups named for the state being entered are set up, and the others keep their
            // previous values.
            if (stateInfo.IsName(ikGroup.triggerName))
            {
                ikGroup.startTime = Time.time;
                // stateInfo.length is the state's duration in seconds. A 2 second state entered at
                // time 10 gives endTime 12.
                ikGroup.endTime = ikGroup.startTime + stateInfo.length;
                ikGroup.raycasted = false;
                ikGroup.finished = false;
                ikGroup.playerInTrigger = false;
				ikGroup.spawnedTrackingParticle = false;
				// The FadeFBBIK is found under the animator's transform each time, so the
				// component that update uses is the one present at entry.
				_fadeFBBIK = animator.transform.GetComponentInChildren<FadeFBBIK>();
                IKEffector effector = null;

                switch (ikGroup.target)
                {
                    case IKTarget.LeftHand:
                    {
                            effector = _fadeFBBIK.solver.leftHandEffector;
                            // Setting ikReset for the limb is cleared again only when this group's
                            // fade-out finishes in OnStateUpdate.
                            _fadeFBBIK.ikReset.leftHand = true;
                        }
                    break;
                    case IKTarget.RightHand:
                    {
                        effector = _fadeFBBIK.solver.rightHandEffector;
                        _fadeFBBIK.ikReset.rightHand = true;
                    }
                    break;
                    case IKTarget.LeftFoot:
                    {
                        effector = _fadeFBBIK.solver.leftFootEffector;
                        _fadeFBBIK.ikReset.leftFoot = true;
                    }
                    break;
                    case IKTarget.RightFoot:
                    {
                        effector = _fadeFBBIK.solver.rightFootEffector;
                        _fadeFBBIK.ikReset.rightFoot = true;
                    }
                    break;
                }

                // The effector starts at the solver's current IK position so that the first
                // weighted frame does not jump.
                effector.position = _fadeFBBIK.solver.IKPosition;
                // Rotation comes from the solver only when the effector has no target of its own;
                // otherwise it is identity.
                effector.rotation = effector.target == null ? _fadeFBBIK.solver.IKRotation : Quaternion.identity;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        for (int i = 0; i < ikGroups.Length; ++i)
        {
            IKGroup ikGroup = ikGroups[i];
            if (stateInfo.IsName(ikGroup.triggerName))
			{
                // A group that has finished fading keeps skipping updates until the next entry
                // resets the flag.
                if (ikGroup.finished)
                {
                    continue;
                }

                // Elapsed fraction of the state's wall-clock duration. With start 10 and end 12 at
                // time 11.5, this is 1 - 0.5 / 2 = 0.75. It exceeds 1 if the state runs past
                // endTime.
                float normalizeTime = 1 - ((ikGroup.endTime - Time.time) / (ikGroup.endTime - ikGroup.startTime));
                
                IKEffector effector = null;

                switch (ikGroup.target)
                {
                    case IKTarget.LeftHand:
                    {
                        effector = _fadeFBBIK.solver.leftHandEffector;
                    }
                    break;
                    case IKTarget.RightHand:
                    {
                        effector = _fadeFBBIK.solver.rightHandEffector;
                    }
                    break;
                    case IKTarget.LeftFoot:
                    {
                        effector = _fadeFBBIK.solver.leftFootEffector;
                    }
                    break;
                    case IKTarget.RightFoot:
                    {
                        effector = _fadeFBBIK.solver.rightFootEffector;
                    }
                    break;
                }

                // The value decides how far the effector's height moves toward the solver target's
                // height: 1 means the target's height and 0 keeps the effector's own height.
                float fadeHeightValue = 0;

                if (ikGroup.ikPositionFade != null)
                {
                    float keyValue = ikGroup.ikPositionFade.Evaluate(normalizeTime);

                    // With threshold 0, any positive curve value uses the target's full height.
                    // With threshold 1, the effector's own height is always kept.
                    if (ikGroup.fadeHeightThreshold == 0 && keyValue > 0)
                    {
                        fadeHeightValue = 1;
                    }
                    else if (ikGroup.fadeHeightThreshold == 1)
                    {
                        fadeHeightValue = 0;
                    }
                    else
                    {
                        // The curve value is rescaled by the cached peak, and only the top part of
                        // the range is then mapped to 0 to 1. For example, with peak 0.8, key 0.7
                        // and threshold 0.25, the value becomes 0.875 and then (0.875 - 0.75) /
                        // 0.25 = 0.5. A key of 0.4 gives 0.5 and then 0.
                        fadeHeightValue = Mathf.InverseLerp(0, ikGroup.maxPositionWeight, keyValue);
                        fadeHeightValue = Mathf.InverseLerp(1 - ikGroup.fadeHeightThreshold, 1, fadeHeightValue);
                    }

                    // The raw curve value, not the rescaled one, becomes the position weight.
                    effector.positionWeight = keyValue;
                }
                else
                {
                    // Without a position curve the effector is fully weighted for the whole state.
                    effector.positionWeight = 1;
                }

                if (ikGroup.ikRotationFade != null)
                {
                    effector.rotationWeight = ikGroup.ikRotationFade.Evaluate(normalizeTime);
                }
                else
                {
                    effector.rotationWeight = 0;
                }

                // Particles, tracking and fade-out all happen only while the effector has some
                // position weight.
                if (effector.positionWeight > 0)
                {
                    // The particle spawns at most once per entry, and only when a pool object
                    // other than None is set.
                    if (ikGroup.spawnedTrackingParticle == false && ikGroup.startTrackingParticle != PoolNames.PoolManagerObj.None)
                    {
                        if (normalizeTime >= ikGroup.startTrackingTime)
                        {
                            ikGroup.spawnedTrackingParticle = true;
                            Transform t = ApplicationManager.Instance.poolManager.Instantiate(ikGroup.startTrackingParticle, effector.bone.position, ikGroup.IsSpineOrNeckTarget() ? null : effector.bone.rotation, null, ikGroup.IsSpineOrNeckTarget());
                        }
                    }

                    if (ikGroup.raycasted == false)
                    {
                        if (ikGroup.requirePlayerInTrigger == false)
                        {
							// effectorHeight keeps the effector's x and z, so the next Lerp
							// changes only the height, plus heightOffsetFromTarget.
							Vector3 effectorHeight = effector.position;
							effectorHeight.y = Mathf.Lerp(effector.position.y, _fadeFBBIK.solver.IKPosition.y, fadeHeightValue);

							// The curve value is used again as the blend factor, so the height
							// correction grows and shrinks with the position weight.
							effector.position = Vector3.Lerp(effector.position, effectorHeight + Vector3.up * ikGroup.heightOffsetFromTarget, ikGroup.ikPositionFade.Evaluate(normalizeTime));
                            effector.rotation = effector.target == null ? _fadeFBBIK.solver.IKRotation : Quaternion.identity;
                        }

						// The ray starts at the solver root and points toward the current IK
						// position. It has no length limit and is filtered by attackRaycastLayer.
						Ray ray = new Ray(_fadeFBBIK.solver.GetRoot().position, _fadeFBBIK.solver.GetIKPosition() - _fadeFBBIK.solver.GetRoot().position);
						RaycastHit raycast;
						if (Physics.Raycast(ray, out raycast, Mathf.Infinity, _fadeFBBIK.attackRaycastLayer))
						{
							if (ikGroup.requirePlayerInTrigger == false)
							{
								// Without requirePlayerInTrigger, each hit drags both the solver
								// target and the IK position to the hit point, so the limb follows
								// the surface while tracking.
								_fadeFBBIK.solver.target.position = raycast.point;
                                _fadeFBBIK.solver.IKPosition = raycast.point;
							}

							if (raycast.transform.gameObject.IsTouchable2())
							{
								Actor targetActor = raycast.transform.gameObject.GetComponentInParent<Actor>();

								if (targetActor != null)
								{
									// Only an actor with iD 1 reached through a touchable collider
									// sets playerInTrigger. With requirePlayerInTrigger set, this
									// branch never marks it.
									if (targetActor.iD == 1)
									{
                                        if (ikGroup.requirePlayerInTrigger == false)
                                        {
                                            ikGroup.playerInTrigger = true;
                                            ikGroup.raycasted = true;
                                        }
									}
								}
							}

							// Tracking stops on the first hit at or after stopTrackingTime. A
							// frame with no hit leaves raycasted false even past that time.
							if (normalizeTime >= ikGroup.stopTrackingTime)
							{
								ikGroup.raycasted = true;
							}
						}
					}

                    // A group that locked onto the iD 1 actor skips this branch and keeps
                    // following its curves. Every other locked group fades out.
                    if (ikGroup.raycasted && ikGroup.playerInTrigger == false)
                    {
                        // Each frame moves the weight 95 percent of frameLerpValue of the way
                        // toward 0. With frameLerpValue 1, a weight of 0.8 drops to 0.04 in one
                        // frame.
                        float smooth = Mathf.Lerp(effector.positionWeight, 0, 0.95f * ApplicationManager.frameLerpValue);
                        effector.positionWeight = smooth;
                        effector.rotationWeight = smooth;

                        // Below 0.01 the group is treated as done, and the limb's ikReset flag set
                        // on entry is cleared.
                        if (smooth <= 0.01f)
                        {
                            ikGroup.finished = true;

                            switch (ikGroup.target)
                            {
                                case IKTarget.LeftHand:
                                {
                                    _fadeFBBIK.ikReset.leftHand = false;
                                }
                                break;
                                case IKTarget.RightHand:
                                {
                                    _fadeFBBIK.ikReset.rightHand = false;
                                }
                                break;
                                case IKTarget.LeftFoot:
                                {
                                    _fadeFBBIK.ikReset.leftFoot = false;
                                }
                                break;
                                case IKTarget.RightFoot:
                                {
                                    _fadeFBBIK.ikReset.rightFoot = false;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);

        for (int i = 0; i < ikGroups.Length; ++i)
        {
            IKGroup ikGroup = ikGroups[i];
            // Only groups that never locked are reset on exit. Locked groups are left to their
            // fade-out or to the iD 1 tracking.
            if (stateInfo.IsName(ikGroup.triggerName) && ikGroup.raycasted == false)
            {
                IKEffector effector = null;

                switch (ikGroup.target)
                {
                    case IKTarget.LeftHand:
                    {
                        effector = _fadeFBBIK.solver.leftHandEffector;
                    }
                    break;
                    case IKTarget.RightHand:
                    {
                        effector = _fadeFBBIK.solver.rightHandEffector;
                    }
                    break;
                    case IKTarget.LeftFoot:
                    {
                        effector = _fadeFBBIK.solver.leftFootEffector;
                    }
                    break;
                    case IKTarget.RightFoot:
                    {
                        effector = _fadeFBBIK.solver.rightFootEffector;
                    }
                    break;
                }

                // The effector is placed back on its bone, including its position offset, and both
                // weights are zeroed so that IK stops affecting the limb at once.
                effector.position = effector.bone.TransformPoint(effector.positionOffset);
                effector.positionWeight = 0;
                effector.rotationWeight = 0;
            }
        }
    }
}
