/*
 * Starts a DOTween tween on a PuzzleMover for the chosen move type and keeps the action running
 * until a fraction of that tween's duration has passed. OnExecute syncs the inspector mover field
 * with the blackboard mover and asks the mover which of position, rotation and scale this move
 * type drives. It then kills any running tween, snaps the enabled channels back to their start
 * values, locks physics and builds the new tween through GetResultMoveType. OnUpdate only compares
 * elapsedTime with the stored duration, and the tween is not stopped when the action ends.
 */
using DG.Tweening;
using NodeCanvas.Framework;
using TalneRex.Puzzle;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions {

    [Category( "zPuzzle" )]
    public class TweenPuzzleMover : ActionTask {
        /// <summary>
        /// When on, the inspector puzzleMover field is the source and is copied into puzzleMoverBB.
        /// When off, the blackboard value is copied back into the field.
        /// </summary>
        public bool showOldPuzzleMover;

        [ShowIf( "showOldPuzzleMover", 1 )]
        public PuzzleMover puzzleMover;

        public BBParameter<PuzzleMover> puzzleMoverBB;

        /// <summary>
        /// Makes the action end at once, without touching the mover, if the mover's current tween
        /// is still playing.
        /// </summary>
        public  bool      onlyPlayIfStopped;
        public  MoveType  moveType;
        public  bool      playAdditive;
        private Tween     tween;
        private Rigidbody rb;

        public PositionDirection positionDirection = PositionDirection.World;

        /// <summary>
        /// The position, rotation and scale settings below are passed to GetResultMoveType together
        /// with these override flags.
        /// </summary>
        public bool overridePositionSettings;

        [ShowIf( "overridePositionSettings", 1 )]
        public TransformSpace positionSpace;

        [ShowIf( "overridePositionSettings", 1 )]
        public BBParameter<bool> durationByDistance;
        [ShowIf( "overridePositionSettings", 1 )]
        public BBParameter<float> positionDelay;
        [ShowIf( "overridePositionSettings", 1 )]
        public BBParameter<float> positionDuration;
        [ShowIf( "overridePositionSettings", 1 )]
        public BBParameter<int> positionLoops;
        [ShowIf( "overridePositionSettings", 1 )]
        public Ease positionEaseType;
        [ShowIf( "overridePositionSettings", 1 )]
        public LoopType positionLoopType;

        public BBParameter<Vector3> rotation;
        public bool overrideRotationSettings;

        [ShowIf( "overrideRotationSettings", 1 )]
        public RotateMode rotateMode;

        [ShowIf( "overrideRotationSettings", 1 )]
        public TransformSpace rotationSpace;

        [ShowIf( "overrideRotationSettings", 1 )]
        public BBParameter<float> rotationDelay;

        [ShowIf( "overrideRotationSettings", 1 )]
        public BBParameter<float> rotationDuration;

        [ShowIf( "overrideRotationSettings", 1 )]
        public BBParameter<int> rotationLoops;

        [ShowIf( "overrideRotationSettings", 1 )]
        public Ease rotationEaseType;

        [ShowIf( "overrideRotationSettings", 1 )]
        public LoopType rotationLoopType;


        public BBParameter<Vector3> scale;

        public bool overrideScaleSettings;

        [ShowIf( "overrideScaleSettings", 1 )]
        public BBParameter<float> scaleDelay;

        [ShowIf( "overrideScaleSettings", 1 )]
        public BBParameter<float> scaleDuration;

        [ShowIf( "overrideScaleSettings", 1 )]
        public BBParameter<int> scaleLoops;

        [ShowIf( "overrideScaleSettings", 1 )]
        public Ease scaleEaseType;

        [ShowIf( "overrideScaleSettings", 1 )]
        public LoopType scaleLoopType;


        public MoveType waitForTypeToFinish;

        /// <summary>
        /// Fraction of the tween's duration the action waits. For example, a 2 second tween with
        /// 0.5 ends the action after 1 second while the tween keeps playing.
        /// </summary>
        [SliderField( 0, 1 )]
        public float waitToFinishPercentage = 1f;

        public float _duration;


        public override string info {
            get { return $"Tween {puzzleMoverBB} by {moveType}"; }
        }

        public override void OnExecute() {
            if ( showOldPuzzleMover ) { puzzleMoverBB.value = puzzleMover; }

            else {
                puzzleMover = puzzleMoverBB.value;
            }

            if ( onlyPlayIfStopped && puzzleMoverBB.value.tween != null && puzzleMoverBB.value.tween.IsPlaying() ) {
                EndAction();
            }
            else {
                bool positionEnabled = puzzleMoverBB.value.useSettings.CanPosition( moveType );
                bool rotationEnabled = puzzleMoverBB.value.useSettings.CanRotation( moveType );
                bool scaleEnabled    = puzzleMoverBB.value.useSettings.CanScale( moveType );

                if ( puzzleMoverBB.value.tween != null ) {
                    // The old tween is killed before the start values are applied, so it cannot
                    // move the transform again after the reset.
                    puzzleMoverBB.value.tween.Kill();
                }

                puzzleMoverBB.value.moveType = moveType;

                // Position resets to the stored start only when the direction or the space is
                // World. Rotation resets only in World space, while scale always resets when
                // enabled.
                if ( positionEnabled && ( positionDirection == PositionDirection.World || positionSpace == TransformSpace.World ) ) {
                    puzzleMoverBB.value.rectTransform.position = puzzleMoverBB.value.tweenSettings.startPosition;
                }

                if ( rotationEnabled && rotationSpace == TransformSpace.World ) { puzzleMoverBB.value.rectTransform.rotation = puzzleMoverBB.value.tweenSettings.startRotation; }

                if ( scaleEnabled ) { puzzleMoverBB.value.rectTransform.localScale = puzzleMoverBB.value.tweenSettings.startScale; }

                if ( puzzleMoverBB.value.isAttachedToRigidbody ) {
                    puzzleMoverBB.value.rectTransform.GetComponent<RectTransform>();
                    rb = puzzleMoverBB.value.attachedRigidbody;
                    // Freezing every axis stops physics from moving the body while the tween
                    // drives its transform.
                    rb.constraints = RigidbodyConstraints.FreezeAll;
                }

                if ( puzzleMoverBB.value.isAttachedToCollider ) {
                    // Only the first attached collider is switched to a trigger.
                    puzzleMoverBB.value.attachedColliders[0].isTrigger = true;
                }

                tween = puzzleMoverBB.value.GetResultMoveType( moveType, positionEnabled, positionSpace, durationByDistance, positionDelay, positionDuration, positionLoops, positionEaseType, positionLoopType, rotationEnabled, rotationSpace, rotationDelay, rotationDuration, rotationLoops, rotationEaseType, rotationLoopType,
                                                               rotateMode, scaleEnabled, scaleDelay, scaleDuration, scaleLoops, scaleEaseType, scaleLoopType, positionDirection, playAdditive, overridePositionSettings, overrideRotationSettings, overrideScaleSettings
                                                             );

                if ( puzzleMoverBB.value.pingpong || puzzleMoverBB.value.loopFirst ) {
                    // A loop count of -1 makes DOTween repeat indefinitely, using the mover's own
                    // loop type.
                    tween.SetLoops( -1, puzzleMoverBB.value.loopType );
                }

                _duration = tween.Duration() * waitToFinishPercentage;
            }
        }

        public override void OnUpdate() {
            if ( elapsedTime >= _duration ) {
                EndAction();
            }
        }
    }

}
