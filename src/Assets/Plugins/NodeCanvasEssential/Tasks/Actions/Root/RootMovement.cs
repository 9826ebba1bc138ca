/*
 * Drives an Animator's Move and Turn float parameters so that root motion walks the character to a
 * target and can then turn it to a final facing. OnInit hashes the parameter names and caches the
 * procedural motion controller from the same object. OnExecute clears both progress flags and
 * zeroes the parameters. Each update runs one of two phases. While the target is unreached, the
 * controller's path projection feeds Move and Turn. Once the projection reports nothing left, Move
 * is damped to zero and the character turns until its facing is inside the dead zone, then the
 * task ends with success.
 */
using FIMSpace;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions {

    [Category( "Mecanim" )]
    [Description("Use root motion to move and turn to target object or location.")]
    public class RootMovement : ActionTask<Animator>
    {
        [Tooltip( "The string of Move animator parameter" )]
        public BBParameter<string> animatorStringMove;
        [Tooltip( "The string of Turn animator parameter" )]
        public BBParameter<string> animatorStringTurn;

        [Tooltip( "The number of degrees for considering reaching target rotation." )]
        public BBParameter<float> deadZoneDegree;
        [Tooltip( "The distance for considering reaching target position." )]
        public BBParameter<float> deadZoneDistance;

        [Tooltip( "We force reach goal when inside of dead zone degree and distance. Don't need to wait for animator parameter to reach 0" )]
        public BBParameter<bool> forceGoalInDeadZone;

        [Tooltip("The movement speed.")]
        public BBParameter<float> speed = 2f;
        [Tooltip("Scale speed base on turn. 0 mean there is no speed on full turn. 1 means turn has no effect on speed.")]
        public BBParameter<float> scaleSpeedOnTurn;

        [Tooltip( "If the root is positioned at the back of the enemy, you can offset it forward to be near the head." )]
        public BBParameter<float> rootForwardOffset;
        [Tooltip("The maximum degree this animator able to turn")]
        public BBParameter<float> maxTrunDegree = 45;

        [Tooltip("1 means the turn animator string goes to -1 and 1, Set to 2 the string will go to -0.5 and 0.5")]
        public BBParameter<float> limitMaxTurn;
        [Tooltip("The damping time for changing Move parameter. lower value means faster reaction")]
        public BBParameter<float> moveDampTime;
        [Tooltip("The damping time for changing Turn parameter. lower value means faster reaction")]
        public BBParameter<float> turnDampTime;


        [Tooltip("The position that the agent is moving to")]
        public BBParameter<Vector3> targetPosition;
        [Tooltip("The target that the agent is chasing")]
        public BBParameter<Player> target;
        [Tooltip("An optional transform for target, this will override the player target")]
        public BBParameter<Transform> targetTransform;
        [BlackboardOnly]
        [Tooltip("The specific direction we want to face when we arrive the target. None means no specific facing")]
        public BBParameter<Vector3> destinationFacing;
        


        public int  _hashMove; // This is for to avoid expire string, we precalculated the hash
        public int  _hashTurn; // Same thing here, to avoid string problem.
        /// <summary>
        /// Both flags are reset in OnExecute and only set to true after that, so each run starts in
        /// the moving phase.
        /// </summary>
        public bool _reachTarget; // Check if we have reach the target position.
        public bool _reachDestinationFacing; // Check if we reach destination final facing.
        
        /// <summary>
        /// Fetched once in OnInit with GetComponent. Every update calls it without a null check, so
        /// the component must be on the animator's object.
        /// </summary>
        private FAnimatorMotionProceduralController _cc;

        
        public override string info {
            get { return "To Target Position"; }
        }

        /// <summary>
        /// OnInit runs once per task instance, so changing the name variables later does not change
        /// the hashes used.
        /// </summary>
        public override string OnInit() {
            _hashMove = Animator.StringToHash( animatorStringMove.value );
            _hashTurn = Animator.StringToHash( animatorStringTurn.value );
            _cc = agent.GetComponent<FAnimatorMotionProceduralController>();

            return base.OnInit();
        }

        /// <summary>
        /// Zeroing the parameters on each start keeps values left from a previous run from moving
        /// the character before the first update.
        /// </summary>
        public override void OnExecute() {
            _reachDestinationFacing = false;
            _reachTarget = false;
            agent.SetFloat(_hashMove, 0f);
            agent.SetFloat(_hashTurn, 0f);
        }

        /// <summary>
        /// Called when the projection gives out and again from the arrival phase. It ends the task
        /// only if no facing is bound to the blackboard or the facing is already reached; otherwise
        /// later updates do the turn.
        /// </summary>
        public void ReachGoal() {
            _reachTarget = true;
            if ( _reachDestinationFacing || destinationFacing.useBlackboard == false ) { EndAction( true ); }
        }

        public override void OnUpdate() {
            // Arrival phase: Move eases toward zero with its damp time, while Turn keeps tracking
            // the target.
            if ( _reachTarget ) {
                agent.SetFloat( _hashMove, 0f, moveDampTime.value, CourseTime.deltaTime );

                if ( targetTransform.value != null ) {
                    ComputeAndSetTurnValue( targetTransform.value.position );
                }
                else {
                    ComputeAndSetTurnValue( targetPosition.value );
                }

                // A final facing counts only when destinationFacing is bound to a blackboard
                // variable. An unbound value ends the task right here.
                if ( _reachDestinationFacing || destinationFacing.useBlackboard == false ) {
                    ReachGoal();

                    return;
                }
                else if ( Vector3.Angle(_cc.transform.forward, destinationFacing.value) > deadZoneDegree.value) {
                    agent.SetFloat( _hashTurn,
                                    _cc.GetAnimatorTurnByProjection( destinationFacing.value, maxTrunDegree.value ),
                                    turnDampTime.value, CourseTime.deltaTime * limitMaxTurn.value );
                }
                else { _reachDestinationFacing = true; }
            }
            else {
                if ( targetTransform.value != null ) {
                    // targetPosition is passed by reference, so the controller may overwrite the
                    // bound position. A true result means movement continues and the rest of the
                    // update is skipped.
                    if ( _cc.GetPathProject( targetTransform.value.position, ref targetPosition ) == true ) {
                        SetMoveAndTurnValue();
                        return;
                    }
                }
                else {
                    if ( _cc.GetPathProject( targetPosition.value, ref targetPosition ) == true ) {
                        SetMoveAndTurnValue();
                        return;
                    }
                }

                // Only reached when the projection returned false; ReachGoal switches to the
                // arrival phase or ends the task.
                ReachGoal();
            }

            // Move comes from the controller's lerp of posInput, speed and scaleSpeedOnTurn. Turn
            // is then aimed at that same posInput, not at the raw target.
            void SetMoveAndTurnValue() {
                agent.SetFloat(
                    _hashMove,
                    _cc.GetAnimatorMovementLerp( _cc.posInput, speed.value, scaleSpeedOnTurn.value, 0 ),
                    moveDampTime.value,
                    CourseTime.deltaTime );

                ComputeAndSetTurnValue( _cc.posInput );
            }

            // limitMaxTurn multiplies the time step given to the damped SetFloat, which changes
            // how fast Turn approaches its target.
            void ComputeAndSetTurnValue( Vector3 v_pos ) {
                agent.SetFloat(_hashTurn, _cc.GetAnimatorTurnByProjection(v_pos, maxTrunDegree.value), turnDampTime.value, CourseTime.deltaTime * limitMaxTurn.value);
            }
        }
    }

}
