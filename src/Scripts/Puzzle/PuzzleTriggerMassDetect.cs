/*
 * Acts as a pressure plate: it adds up the rigidbody mass of colliders that enter and succeeds
 * once the total reaches a threshold. It overrides the player-only base triggers so that any
 * collider counts. EnterTriggerAction and ExitTriggerAction, overridden from the base class, press
 * and release the plate visual and start or stop the looping sound and effect. Every frame, Update
 * moves the visual toward its up or down point. While the plate is up and unsolved, Update counts
 * down the fail delay, starts the delay loop sound near the end and calls OnComplete when the
 * delay runs out. Once the plate is solved, Update kills the tween and stops all loops.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using TalneRex.Utility;
using DarkTonic.MasterAudio;
using DG.Tweening;

namespace TalneRex.Puzzle
{
    /// <summary>
    /// A puzzle trigger that uses mass to determine if the player is on top or not
    /// 
    /// Doesn't ignore any objects thrown on it.
    /// 
    /// Ignores players with ragdolls on
    /// </summary>
    public class PuzzleTriggerMassDetect : TriggerOnlyByPlayer
    {
        /// <summary>
        /// Awake copies this into _massThreshold, and all runtime checks use that copy.
        /// </summary>
        [Range(1, 1000)]
        public float massThreshold;
        public float _massThreshold;

        /// <summary>
        /// Moved in local space between the local positions of upPoint and downPoint.
        /// </summary>
        public Transform pressurePlateVisual;

        [Header("Tween Animation")]
        public Transform upPoint;
        public Transform downPoint;
        public TransformSpace positionSpace = TransformSpace.Local;
        public Ease easeType;
        /// <summary>
        /// Duration of the DOLocalMove that StartAndLoop starts toward the down point.
        /// </summary>
        public float duration;
        /// <summary>
        /// OnEnable reloads the countdown from this value, and Update spends it only while the
        /// plate is up and unsolved.
        /// </summary>
        public float failDelay;

        /// <summary>
        /// When set, TriggerExit ignores every exit, so mass once added is never removed.
        /// </summary>
        [Tooltip("If set to true, then after the required mass is hit it will keep above that mass talnerex what.")]
        public bool useAsSingleTouchButton;

        [Tooltip("If set to true this will set instant success on OnEnable")]
        public bool startFinished;

        /// <summary>
        /// OnEnable deactivates the object when this is set.
        /// </summary>
        public bool disable;

        [Header("Sounds")]
        public PoolNames.MasterAudioSound startSound;
        public Transform startSoundPoint;
        public bool startSoundAttachToPoint;

        [Space]
        public PoolNames.MasterAudioSound loopSound;
        public Transform loopSoundPoint;
        public bool loopSoundAttachToPoint;

        [Space]
        [Tooltip("If left at 0 the delay loop sound will play the whole delay. Any number above 0 and the delay loop sound will only play that many seconds before the delay finishes.")]
        public float secondsBeforeFinishToStartDelayLoopSound;
        public PoolNames.MasterAudioSound delayLoopSound;
        public Transform delayLoopSoundPoint;
        public bool delayLoopSoundAttachToPoint;

        [Space]
        public PoolNames.MasterAudioSound endSound;
        public Transform endSoundPoint;
        public bool endSoundAttachToPoint;

        [Header("Fx")]
        public PoolNames.PoolManagerObj startFx;
        public Transform startFxPoint;
        public bool startFxAttachToPoint;

        [Space]
        public PoolNames.PoolManagerObj loopFx;
        public Transform loopFxPoint;
        public bool loopFxAttachToPoint;

        [Space]
        public PoolNames.PoolManagerObj endFx;
        public Transform endFxPoint;
        public bool endFxAttachToPoint;

        /// <summary>
        /// Running total of mass from colliders inside the trigger.
        /// </summary>
        public float _currentMassInTrigger;
        /// <summary>
        /// Every set recomputes success. With a threshold of 50, masses of 30 and 25 give 55 and
        /// success; when the 25 leaves, 30 is below the threshold and success is false.
        /// </summary>
        public float CurrentMassInTrigger 
        { 
            set 
            {
                _currentMassInTrigger = value;

                if (_massThreshold <= _currentMassInTrigger)
                    _success = true;
                else
                    _success = false;
            }
        }

        //storage
        public List<float> _inTriggerWeights;
        /// <summary>
        /// Each collider is counted once. Colliders without a rigidbody are listed but add no mass.
        /// </summary>
        public List<Collider> _inTrigger;
        /// <summary>
        /// Picks which point Update moves the visual toward.
        /// </summary>
        public bool _isDown;
        public PlaySoundResult _loopingSound;
        public PlaySoundResult _delayloopSound;
        public Transform _loopingFx;
        public Tweener _tweener;
        public float _failDelayCurrentTime;
        public bool _delayLoopPlaying;

        public bool _success;
        /// <summary>
        /// Awake defaults these to the up and down points, and OnEnable copies their positions back
        /// onto those points.
        /// </summary>
        public Transform _startLocation;
        public Transform _endLocation;

        public bool Success { get { return _success; } }

        /// <summary>
        /// Overrides the base Awake, so the lists exist before any trigger event or OnEnable uses
        /// them.
        /// </summary>
        public override void Awake()
        {
            _massThreshold = massThreshold;
            _inTrigger = new List<Collider>();
            _inTriggerWeights = new List<float>();
            if (_startLocation == null)
                _startLocation = upPoint;
            if (_endLocation == null)
                _endLocation = downPoint;
        }

        // Anything with a body counts, not only the player.
        public new void OnTriggerEnter(Collider other)
        {
            // Hides the base handler and passes this transform as the trigger.
            TriggerEnter(other, transform);
        }

        public new void OnTriggerExit(Collider other)
        {
            TriggerExit(other, transform);
        }

        public override void TriggerEnter(Collider other, Transform trigger)
        {
            // A repeated enter from the same collider is ignored, so its mass is not added twice.
            if(!_inTrigger.Contains(other))
            {
                // Searches the collider's own object and its children.
                Rigidbody rigidbody = other.GetComponentInChildren<Rigidbody>();

                if (rigidbody == null)
                    _inTrigger.Add(other);
                else
                {
                    // Goes through the setter so success updates immediately.
                    CurrentMassInTrigger = _currentMassInTrigger + rigidbody.mass;
                    _inTrigger.Add(other);
                    _inTriggerWeights.Add(rigidbody.mass);



                    //disable the pressure plate triggers for the item
                    Item item = rigidbody.GetComponent<Item>();

                    // For an item with an interactable,
                    // EnablePressurePlateTriggersFromPickupObject is set to false.
                    if(item != null)
                    {
                        if(item.interactable != null)
                            item.interactable.EnablePressurePlateTriggersFromPickupObject = false;
                    }

                }

            }
        }

        public override void TriggerExit(Collider other, Transform trigger)
        {
            if (_inTrigger.Contains(other))
            {
                if (useAsSingleTouchButton == false)
                {
                    // The rigidbody is looked up again on exit, and its current mass is
                    // subtracted.
                    Rigidbody rigidbody = other.GetComponentInChildren<Rigidbody>();

                    if (rigidbody == null)
                        _inTrigger.Remove(other);
                    else
                    {
                        CurrentMassInTrigger = _currentMassInTrigger - rigidbody.mass;
                        _inTrigger.Remove(other);
                        // List.Remove takes out the first entry with an equal value, whichever
                        // body added it.
                        _inTriggerWeights.Remove(rigidbody.mass);
                    }
                }
            }
        }
        
        /// <summary>
        /// Has no effect once the plate is solved.
        /// </summary>
        public override void EnterTriggerAction()
        {
            if (_success)
                return;

            _isDown = true;
            // Snaps the visual down at once, then StartAndLoop also tweens it toward the down
            // point.
            pressurePlateVisual.localPosition = downPoint.localPosition;
            StartAndLoop();
        }



        public override void ExitTriggerAction()
        {
            if (_success)
                return;

            _isDown = false;
            // Snaps the visual up and stops the loops; Update then resumes the fail countdown.
            pressurePlateVisual.localPosition = upPoint.localPosition;
            StopLoopingSoundAndFx();
        }

        /// <summary>
        /// Resets the mass tracking and reloads the fail delay every time the object is enabled.
        /// </summary>
        public void OnEnable()
        {
            upPoint.localPosition = _startLocation.localPosition;
            downPoint.localPosition = _endLocation.localPosition;
            pressurePlateVisual.localPosition = _startLocation.localPosition;

            _isDown = false;
            _currentMassInTrigger = 0;
            _inTrigger.Clear();
            _inTriggerWeights.Clear();

            _failDelayCurrentTime = failDelay;

            _success = false;

            // The remaining lines still run after the object is deactivated here.
            if(disable)
            {
                gameObject.SetActive(false);
            }

            // Marks the plate solved without any mass.
            if(startFinished)
            {
                _success = true;
            }
        }
        
        public override void Update()
        {
            Vector3 targetPos = downPoint.localPosition;

            if (_isDown)
            {
                // MoveTowards with Time.deltaTime moves at one local unit per second, independent
                // of duration.
                pressurePlateVisual.localPosition = Vector3.MoveTowards(pressurePlateVisual.localPosition, targetPos, Time.deltaTime);
            }
            else
            {
                targetPos = upPoint.localPosition;
                pressurePlateVisual.localPosition = Vector3.MoveTowards(pressurePlateVisual.localPosition, targetPos, Time.deltaTime);

                if(!_success)
                {
                    // Counts down only while the plate is up and unsolved; only OnEnable reloads
                    // it.
                    _failDelayCurrentTime -= Time.deltaTime;

                    if (secondsBeforeFinishToStartDelayLoopSound > 0 && _failDelayCurrentTime > 0 && _failDelayCurrentTime <= secondsBeforeFinishToStartDelayLoopSound && _delayLoopPlaying == false)
                    {
                        _delayLoopPlaying = true;
                        _delayloopSound = PlaySoundGroup(delayLoopSound, delayLoopSoundPoint, delayLoopSoundAttachToPoint);
                    }

                    // OnComplete stops the loops and the tween but does not set success.
                    if (_failDelayCurrentTime <= 0)
                    {
                        OnComplete();
                    }
                }
            }

            // Checked every frame in addition to the setter, so a startFinished or recovered plate
            // is caught here.
            if(_massThreshold <= _currentMassInTrigger)
            {
                _success = true;
           
            }

            // Runs on every solved frame, killing the tween and stopping loops each time.
            if(_success)
            {
                if (_tweener != null)
                {
                    _tweener.Kill();
                }
                StopLoopingSoundAndFx();
            }

        }


        public void StartAndLoop()
        {

            if (_success)
                return;

            //cancel all tweens
            if (_tweener != null && _tweener.active)
            {
                // The old tween is killed first, so two tweens never move the visual at once.
                _tweener.Kill();
            }

            Vector3 target = downPoint.localPosition;

            // Tweens from the current local position to the down point. Its completion calls
            // OnComplete, which stops the loops when the plate bottoms out.
            _tweener = pressurePlateVisual.DOLocalMove(target, duration).SetEase(easeType);
            _tweener.SetAutoKill(true);
            _tweener.OnComplete(() => OnComplete());

            PlaySoundGroup(startSound, startSoundPoint, startSoundAttachToPoint);
            PlayFx(startFx.transform, startFxPoint, startFxAttachToPoint);

            if(loopSound != null)
            {
                // The previous loop is stopped before being replaced, so only one looping sound is
                // held.
                if(_loopingSound != null)
                    _loopingSound.StopSound();

                _loopingSound = PlaySoundGroup(loopSound, loopSoundPoint, loopSoundAttachToPoint);
            }

            if(loopFx.transform != null)
            {
                if (_loopingFx != null)
                    PoolManager.TryGetPoolManager().DespawnObject(_loopingFx);

                // Holds the looping effect for StopLoopingSoundAndFx to despawn.
                _loopingFx = PlayFx(loopFx.transform, loopFxPoint, loopFxAttachToPoint);
            }

        }


        /// <summary>
        /// Also clears the delay loop state, so the delay sound can start again in a later
        /// countdown.
        /// </summary>
        public void StopLoopingSoundAndFx()
        {
            if(_loopingSound != null)
                _loopingSound.StopSound();
            _loopingSound = null;

            if (_loopingFx != null)
                PoolManager.TryGetPoolManager().DespawnObject(_loopingFx);
            _loopingFx = null;

            if (_delayloopSound != null)
                _delayloopSound.StopSound();
            _delayloopSound = null;
            _delayLoopPlaying = false;

        }

        /// <summary>
        /// -1 means keep the current mass; any other value replaces it.
        /// </summary>
        public void OnComplete(float inNewMass = -1)
        {
            if (_success)
                return;

            _delayLoopPlaying = false;

            StopLoopingSoundAndFx();
            //cancel all tweens
            if (_tweener != null && _tweener.active)
            {
                _tweener.Kill();
            }

            // The field is written directly, bypassing the setter, so success is not recomputed
            // until Update's check.
            if(inNewMass != -1)
                _currentMassInTrigger = inNewMass;

        }

        /// <summary>
        /// Same routing as the mover's version, without a volume: no point plays unpositioned,
        /// attach follows the point, otherwise the sound plays at the point.
        /// </summary>
        public PlaySoundResult PlaySoundGroup(PoolNames.MasterAudioSound inSound, Transform inPoint, bool inAttach)
        {
            string inSoundGroup = inSound == null || !inSound.playSound ? null : inSound.group.ToString();

            if (inSoundGroup == null)
                return null;

            if (inPoint == null)
                return MasterAudio.PlaySound(inSoundGroup);

            if (inAttach)
                return MasterAudio.PlaySound3DFollowTransform(inSoundGroup, inPoint);

            return MasterAudio.PlaySound3DAtTransform(inSoundGroup, inPoint);
        }


        /// <summary>
        /// Spawns from the pool, at the point's pose when one is given, and parents the effect to
        /// the point when attach is set.
        /// </summary>
        public Transform PlayFx(Transform inEffect, Transform inTransformPosRot, bool inAttach)
        {

            if (inEffect == null)
                return null;

            if (inTransformPosRot == null)
                return PoolManager.TryGetPoolManager().SpawnObject<Transform>(inEffect);

            Transform newTransform = PoolManager.TryGetPoolManager().SpawnObject<Transform>(inEffect, inTransformPosRot.position, inTransformPosRot.rotation);

            if (inAttach)
                newTransform.SetParent(inTransformPosRot);


            return newTransform;
        }


        /// <summary>
        /// Overrides the base OnDisable, releasing the loops and killing any active tween.
        /// </summary>
        public override void OnDisable()
        {
            StopLoopingSoundAndFx();
            //cancel all tweens
            if (_tweener != null && _tweener.active)
            {
                _tweener.Kill();
            }
        }


        #region Editor Methods For Tests
        public void OnDrawGizmos()
        {
            Color color = Color.black;

            Gizmos.color = color;
        }
        #endregion

    }
}
