/*
 * Tweens a transform's position, rotation and scale between a rest pose and a finish point with
 * DOTween, and plays start, looping and finish sounds (MasterAudio) and pooled effects around each
 * play. Awake records the rest pose and the full start-to-finish distance. PlayWith and
 * GetResultMoveType choose the parts to play and call Play, which builds one 0..1 tweener per part
 * through Part. Track keeps the part that ends last as `tween`, and that tween's completion
 * triggers OnFinished. The looping sound and effect live in _loopingSound and _loopingFx until
 * StopSoundsAndEffects releases them on finish, stop or disable.
 */
using UnityEngine;
using TalneRex;
using DG.Tweening;
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;

namespace TalneRex.Puzzle
{
    /// <summary>
    /// Moves an object based on position, rotation and scale
    /// Can also loop and play sounds
    /// </summary>
    public class PuzzleMover : MonoBehaviour {



        //tween objects
        [HideInInspector]
        public Tweener positionTweener;
        /// <summary>
        /// Play replaces each part tweener, and Pause, Stop and Finish act on whichever tweener the
        /// latest play stored.
        /// </summary>
        [HideInInspector]
        public Tweener rotationTweener;
        [HideInInspector]
        public Tweener scaleTweener;

        /// <summary>
        /// When this is null, rectTransform falls back to this object's own transform, so the mover
        /// moves itself.
        /// </summary>
        public Transform targetTransform;
        /// <summary>
        /// When set, its live position is the start both in Awake and in every Play, and it
        /// overrides the recorded tweenSettings.startPosition.
        /// </summary>
        public Transform startWorldPoint;
        /// <summary>
        /// Its position is the position target, and its euler angles and local scale are the
        /// rotation and scale targets. HitMagnet replaces it with a magnet's transform.
        /// </summary>
        public Transform finishWorldPoint;

        [Header("Position Settings")]
        public bool positionDurationBasedOnDistance;
        public TransformSpace positionSpace = TransformSpace.World;

        public float positionDelay;
        public float positionDuration;
        /// <summary>
        /// 0 and 1 both play once, because Part skips SetLoops for them; any other value goes
        /// straight to SetLoops.
        /// </summary>
        public int positionLoops;

        public Ease positionEaseType;
        public LoopType positionLoopType;


        [Header("Rotation Settings")]
        public RotateMode rotateMode = RotateMode.Fast;
        public TransformSpace rotationSpace = TransformSpace.World;

        public float rotationDelay;
        public float rotationDuration;
        public int rotationLoops;

        public Ease rotationEaseType;
        public LoopType rotationLoopType;

        [Header("Scale Settings")]
        public float scaleDelay;
        public float scaleDuration;
        public int scaleLoops;

        public Ease scaleEaseType;
        public LoopType scaleLoopType;

        [Header("Sounds")]
        public PoolNames.MasterAudioSound startSoundGroup;
        public Transform startSoundPoint;
        public bool startSoundAttachToPoint;
        [Range(0f, 1f)]
        public float startSoundVolume = 1f;

        /// <summary>
        /// The sound started from this group is kept in _loopingSound until the play finishes, is
        /// stopped, or the object is disabled.
        /// </summary>
        public PoolNames.MasterAudioSound loopSoundGroup;
        public Transform loopSoundPoint;
        public bool loopSoundAttachToPoint;
        [Range(0f, 1f)]
        public float loopSoundVolume = 1f;

        public PoolNames.MasterAudioSound finishSoundGroup;
        public Transform finishSoundPoint;
        public bool finishSoundAttachToPoint;
        [Range(0f, 1f)]
        public float finishSoundVolume = 1f;

        [Header("Fx")]
        public Transform startFx;
        public Transform startFxPoint;
        public bool startFxAttachToPoint;

        /// <summary>
        /// Spawned from the pool on each play and despawned by StopSoundsAndEffects.
        /// </summary>
        public Transform loopingFx;
        public Transform loopingFxPoint;
        public bool loopingFxAttachToPoint;

        public Transform finishFx;
        public Transform finishFxPoint;
        public bool finishFxAttachToPoint;

        //storage
        public PlaySoundResult _loopingSound;
        public Transform _loopingFx;
        /// <summary>
        /// Position duration computed by the last Play, after any distance scaling.
        /// </summary>
        public float _actualPositionDuration;
        /// <summary>
        /// Only Awake writes this. It stays 0 when there is no finish point at Awake, and 0 turns
        /// distance-based duration off; a finish point set later by HitMagnet does not change it.
        /// </summary>
        public float _fullPositionDistance;

        public bool cns;

        [Header("Play Settings")]
        public UseSettings useSettings = new UseSettings();
        [Tooltip("Play back and forth forever")]
        public bool pingpong;
        [Tooltip("Loop forever from the first play")]
        public bool loopFirst;
        public LoopType loopType = LoopType.Yoyo;

        /// <summary>
        /// Holds the mask passed to the last Play.
        /// </summary>
        public MoveType moveType = MoveType.All;
        public TweenSettings tweenSettings = new TweenSettings();
        public Tween tween;
        /// <summary>
        /// Cleared at the start of each Play and set by OnFinished.
        /// </summary>
        public bool done;

        /// <summary>
        /// Awake fills these from components on the moved transform itself, not from its children.
        /// </summary>
        public bool isAttachedToRigidbody;
        public Rigidbody attachedRigidbody;
        public bool isAttachedToCollider;
        public Collider[] attachedColliders;

        [Header("Magnets")]
        public List<PuzzleDamageableObjectMagnet> HitMagnets = new List<PuzzleDamageableObjectMagnet>();
        public PuzzleDamageableObjectMagnet targetMagnet;

        [Serializable]
        public class UseSettings
        {
            public bool position = true;
            public bool rotation = true;
            public bool scale = true;

            /// <summary>
            /// Both the toggle and the mask bit must be set. For example, position = false blocks
            /// movement even when the mask is MoveType.All.
            /// </summary>
            public bool CanPosition(MoveType inMoveType) { return position && (inMoveType & MoveType.Position) != 0; }
            public bool CanRotation(MoveType inMoveType) { return rotation && (inMoveType & MoveType.Rotation) != 0; }
            public bool CanScale(MoveType inMoveType) { return scale && (inMoveType & MoveType.Scale) != 0; }
        }

        // Where the moved transform rests before any play.
        [Serializable]
        public class TweenSettings
        {
            /// <summary>
            /// Rest pose recorded in Awake; the additive rotation and scale modes measure their
            /// change from it.
            /// </summary>
            public Vector3 startPosition;
            public Quaternion startRotation = Quaternion.identity;
            public Vector3 startScale = Vector3.one;
        }

        /// <summary>
        /// Set by any Play that started at least one part; nothing here resets it.
        /// </summary>
        public bool HasPlayed { get; set; }

        // The transform that moves.
        public Transform rectTransform { get { return targetTransform != null ? targetTransform : transform; } }

        // Where the moved transform ends up.
        public Transform targetTrans { get { return finishWorldPoint != null ? finishWorldPoint : rectTransform; } }

        /// <summary>
        /// Must run before any tween moves the target, because it records the rest pose that Play
        /// later measures from.
        /// </summary>
        public void Awake()
        {
            Transform moved = rectTransform;
            tweenSettings.startPosition = startWorldPoint != null ? startWorldPoint.position : moved.position;
            tweenSettings.startRotation = moved.rotation;
            tweenSettings.startScale = moved.localScale;
            if (finishWorldPoint != null)
                _fullPositionDistance = Vector3.Distance(tweenSettings.startPosition, finishWorldPoint.position);
            // Only components on the moved transform are found.
            attachedRigidbody = moved.GetComponent<Rigidbody>();
            isAttachedToRigidbody = attachedRigidbody != null;
            attachedColliders = moved.GetComponents<Collider>();
            isAttachedToCollider = attachedColliders.Length > 0;
        }

        // The task form of Play: settings it does not override come from this mover.
        public Tween GetResultMoveType(MoveType inMoveType, bool inPosition, TransformSpace inPositionSpace, bool inDurationByDistance, float inPositionDelay, float inPositionDuration, int inPositionLoops, Ease inPositionEase, LoopType inPositionLoopType,
            bool inRotation, TransformSpace inRotationSpace, float inRotationDelay, float inRotationDuration, int inRotationLoops, Ease inRotationEase, LoopType inRotationLoopType,
            RotateMode inRotateMode, bool inScale, float inScaleDelay, float inScaleDuration, int inScaleLoops, Ease inScaleEase, LoopType inScaleLoopType,
            PositionDirection inPositionDirection, bool additive, bool overridePosition, bool overrideRotation, bool overrideScale)
        {
            MoveType play = (inPosition ? MoveType.Position : MoveType.None) | (inRotation ? MoveType.Rotation : MoveType.None) | (inScale ? MoveType.Scale : MoveType.None);
            // Without a finish point, the targets are the current rotation and scale, so those
            // parts tween to where they already are.
            Vector3 rotationTarget = finishWorldPoint != null ? finishWorldPoint.eulerAngles : rectTransform.eulerAngles;
            Vector3 scaleTarget = finishWorldPoint != null ? finishWorldPoint.localScale : rectTransform.localScale;
            // The same mask is passed as the wait set, so every played part counts toward the
            // wait, but the wait is discarded and the caller receives the tween instead.
            Play(play & inMoveType, play & inMoveType, inPositionSpace, inPositionDirection, inPositionDelay, inPositionDuration, inPositionLoops, inPositionEase, inPositionLoopType,
                rotationTarget, inRotateMode, inRotationSpace, inRotationDelay, inRotationDuration, inRotationLoops, inRotationEase, inRotationLoopType,
                scaleTarget, inScaleDelay, inScaleDuration, inScaleLoops, inScaleEase, inScaleLoopType, inDurationByDistance, additive, overridePosition, overrideRotation, overrideScale);
            // If no part played, Play returned early and this is still the previous play's tween,
            // or null.
            return tween;
        }

        /// <summary>
        /// Blackboard overload: unwraps each BBParameter's current value and forwards to the plain
        /// overload.
        /// </summary>
        public Tween GetResultMoveType(MoveType inMoveType, bool inPosition, TransformSpace inPositionSpace, NodeCanvas.Framework.BBParameter<bool> inDurationByDistance, NodeCanvas.Framework.BBParameter<float> inPositionDelay, NodeCanvas.Framework.BBParameter<float> inPositionDuration, NodeCanvas.Framework.BBParameter<int> inPositionLoops, Ease inPositionEase, LoopType inPositionLoopType,
            bool inRotation, TransformSpace inRotationSpace, NodeCanvas.Framework.BBParameter<float> inRotationDelay, NodeCanvas.Framework.BBParameter<float> inRotationDuration, NodeCanvas.Framework.BBParameter<int> inRotationLoops, Ease inRotationEase, LoopType inRotationLoopType,
            RotateMode inRotateMode, bool inScale, NodeCanvas.Framework.BBParameter<float> inScaleDelay, NodeCanvas.Framework.BBParameter<float> inScaleDuration, NodeCanvas.Framework.BBParameter<int> inScaleLoops, Ease inScaleEase, LoopType inScaleLoopType,
            PositionDirection inPositionDirection, bool additive, bool overridePosition, bool overrideRotation, bool overrideScale)
        {
            return GetResultMoveType(inMoveType, inPosition, inPositionSpace, inDurationByDistance.value, inPositionDelay.value, inPositionDuration.value, inPositionLoops.value, inPositionEase, inPositionLoopType,
                inRotation, inRotationSpace, inRotationDelay.value, inRotationDuration.value, inRotationLoops.value, inRotationEase, inRotationLoopType,
                inRotateMode, inScale, inScaleDelay.value, inScaleDuration.value, inScaleLoops.value, inScaleEase, inScaleLoopType, inPositionDirection, additive, overridePosition, overrideRotation, overrideScale);
        }

        // Moves toward a magnet that caught this piece.
        public void HitMagnet(PuzzleDamageableObjectMagnet inMagnet)
        {
            // A null magnet is ignored.
            if (inMagnet == null)
                return;
            if (!HitMagnets.Contains(inMagnet))
                HitMagnets.Add(inMagnet);
            targetMagnet = inMagnet;
            // The magnet stays the finish point for every later play as well.
            finishWorldPoint = inMagnet.transform;
            // This goes through useSettings, so nothing moves when useSettings.position is false.
            PlayPosition();
        }


        /// <summary>
        /// Plays specified movements at once with specified options
        /// </summary>
        public float Play(MoveType inMoveType, MoveType inWaitForFinish, TransformSpace inPositionSpace, PositionDirection inPositionDirection, float inPositionDelay, float inPositionDuration, int inPositionLoops, Ease inPositionEase, LoopType inPositionLoopType, 
            Vector3 inRotation, RotateMode inRotateMode, TransformSpace inRotationSpace, float inRotationDelay, float inRotationDuration, int inRotationLoops, Ease inRotationEase, LoopType inRotationLoopType,
            Vector3 inScale, float inScaleDelay, float inScaleDuration, int inScaleLoops, Ease inScaleEase, LoopType inScaleLoopType,
            bool inPositionDurationBasedOnDistance, bool additive, bool overridePosition, bool overrideRotation, bool overrideScale)
        {
            Transform moved = rectTransform;
            float wait = 0f;
            bool any = false;
            // Reset so that Track only compares this play's parts; -1 lets even a zero-length part
            // become the longest.
            _longest = null;
            _longestTime = -1f;
            moveType = inMoveType;
            done = false;

            if ((inMoveType & MoveType.Position) != 0)
            {
                // Without the override, the values passed in for this part are replaced by the
                // mover's own fields.
                if (!overridePosition)
                {
                    inPositionSpace = positionSpace; inPositionDelay = positionDelay; inPositionDuration = positionDuration; inPositionLoops = positionLoops;
                    inPositionEase = positionEaseType; inPositionLoopType = positionLoopType; inPositionDurationBasedOnDistance = positionDurationBasedOnDistance;
                }
                Vector3 start = startWorldPoint != null ? startWorldPoint.position : tweenSettings.startPosition;
                // With no finish point, finish equals start, so a forward play returns the target
                // to its start.
                Vector3 finish = finishWorldPoint != null ? finishWorldPoint.position : start;
                Vector3 from = moved.position;
                // Reverse goes to the start. Additive adds the start-to-finish offset to the
                // current position: start (0,0,0), finish (0,2,0) and current (1,1,0) give
                // (1,3,0).
                Vector3 to = inPositionDirection == PositionDirection.Reverse ? start : (additive ? from + (finish - start) : finish);
                _actualPositionDuration = inPositionDuration;
                // Skipped when _fullPositionDistance is 0, which avoids dividing by zero.
                if (inPositionDurationBasedOnDistance && _fullPositionDistance > 0f)
                    _actualPositionDuration = inPositionDuration * Vector3.Distance(from, to) / _fullPositionDistance;
                // The old position tweener is killed unconditionally, so two tweens never write
                // the position at once.
                StopPosition(false);
                Transform parent = moved.parent;
                // Local space is used only when a parent exists. The endpoints are converted into
                // parent space so the motion follows a moving parent.
                bool local = inPositionSpace == TransformSpace.Local && parent != null;
                Vector3 a = local ? parent.InverseTransformPoint(from) : from, b = local ? parent.InverseTransformPoint(to) : to;
                // The lerp is unclamped so that overshooting eases such as Back or Elastic pass
                // the endpoints instead of being cut off.
                positionTweener = Part(k => { if (local) moved.localPosition = Vector3.LerpUnclamped(a, b, k); else moved.position = Vector3.LerpUnclamped(a, b, k); },
                    inPositionDelay, _actualPositionDuration, inPositionLoops, inPositionEase, inPositionLoopType);
                wait = Track(positionTweener, inPositionDelay, inWaitForFinish, MoveType.Position, wait);
                any = true;
            }

            if ((inMoveType & MoveType.Rotation) != 0)
            {
                if (!overrideRotation)
                {
                    inRotateMode = rotateMode; inRotationSpace = rotationSpace; inRotationDelay = rotationDelay; inRotationDuration = rotationDuration;
                    inRotationLoops = rotationLoops; inRotationEase = rotationEaseType; inRotationLoopType = rotationLoopType;
                }
                StopRotation(false);
                // Local rotation needs no parent, unlike local position.
                bool local = inRotationSpace == TransformSpace.Local;
                Quaternion from = local ? moved.localRotation : moved.rotation;
                // LocalAxisAdd post-multiplies, which rotates about the object's own axes.
                // WorldAxisAdd pre-multiplies, which rotates about world axes. Additive with a
                // finish point applies the rest-to-target change onto the current rotation, and
                // additive without one keeps the current rotation. Any other case goes to the
                // absolute target.
                Quaternion to = inRotateMode == RotateMode.LocalAxisAdd ? from * Quaternion.Euler(inRotation)
                    : inRotateMode == RotateMode.WorldAxisAdd ? Quaternion.Euler(inRotation) * from
                    : additive ? (finishWorldPoint != null ? Quaternion.Euler(inRotation) * Quaternion.Inverse(tweenSettings.startRotation) : Quaternion.identity) * from : Quaternion.Euler(inRotation);
                // FastBeyond360 lerps from the current euler angles to the raw target numbers.
                // Every other mode slerps along the shortest arc.
                Vector3 fromEuler = from.eulerAngles, toEuler = inRotateMode == RotateMode.FastBeyond360 ? inRotation : to.eulerAngles;
                rotationTweener = Part(k =>
                {
                    Quaternion q = inRotateMode == RotateMode.FastBeyond360 ? Quaternion.Euler(Vector3.LerpUnclamped(fromEuler, toEuler, k)) : Quaternion.SlerpUnclamped(from, to, k);
                    if (local) moved.localRotation = q; else moved.rotation = q;
                }, inRotationDelay, inRotationDuration, inRotationLoops, inRotationEase, inRotationLoopType);
                wait = Track(rotationTweener, inRotationDelay, inWaitForFinish, MoveType.Rotation, wait);
                any = true;
            }

            if ((inMoveType & MoveType.Scale) != 0)
            {
                if (!overrideScale)
                {
                    inScaleDelay = scaleDelay; inScaleDuration = scaleDuration; inScaleLoops = scaleLoops; inScaleEase = scaleEaseType; inScaleLoopType = scaleLoopType;
                }
                StopScale(false);
                // Additive scale adds the target minus the rest scale. Rest 1, target 2 and
                // current 1.5 give 2.5.
                Vector3 from = moved.localScale, to = additive ? from + (finishWorldPoint != null ? inScale - tweenSettings.startScale : Vector3.zero) : inScale;
                scaleTweener = Part(k => moved.localScale = Vector3.LerpUnclamped(from, to, k), inScaleDelay, inScaleDuration, inScaleLoops, inScaleEase, inScaleLoopType);
                wait = Track(scaleTweener, inScaleDelay, inWaitForFinish, MoveType.Scale, wait);
                any = true;
            }

            // With nothing played, no sounds or effects start and tween is left unchanged.
            if (!any)
                return 0f;

            tween = _longest;
            HasPlayed = true;
            // The start sound and start effect are not stored, so they play out on their own.
            PlaySoundGroup(startSoundGroup, startSoundPoint, startSoundAttachToPoint, startSoundVolume);
            PlayFx(startFx, startFxPoint, startFxAttachToPoint);
            // Releases the previous loop before starting the new one, so only one looping sound
            // and one looping effect are ever held.
            StopSoundsAndEffects();
            _loopingSound = PlaySoundGroup(loopSoundGroup, loopSoundPoint, loopSoundAttachToPoint, loopSoundVolume);
            _loopingFx = PlayFx(loopingFx, loopingFxPoint, loopingFxAttachToPoint);
            Tween current = tween;
            // The tween is captured so that completion of an older play does not fire OnFinished
            // after a newer play has replaced tween.
            current.OnComplete(() => { if (tween == current) OnFinished(); });
            // DOTween never completes an infinitely looping tween, so with this set, OnFinished
            // does not run for the play.
            if (loopFirst)
                tween.SetLoops(-1, loopType);
            // The largest delay plus duration among the parts in inWaitForFinish.
            return wait;
        }

        // One part of a play: a 0..1 tween that drives the setter with its own delay, ease and loops.
        public Tweener Part(Action<float> inSet, float inDelay, float inDuration, int inLoops, Ease inEase, LoopType inLoopType)
        {
            float k = 0f;
            // Tweens a local k from 0 to 1 and hands each eased value to the setter. Negative
            // durations are clamped to 0.
            Tweener t = DOTween.To(() => k, v => { k = v; inSet(v); }, 1f, Mathf.Max(0f, inDuration)).SetDelay(inDelay).SetEase(inEase);
            if (inLoops != 0 && inLoops != 1)
                t.SetLoops(inLoops, inLoopType);
            // The mover is set as the target, so DOTween target-based queries or kills group these
            // tweeners by mover.
            t.target = this;
            return t;
        }

        // Keeps the part that ends last as the play's tween; returns how long the caller waits.
        public float Track(Tween inTween, float inDelay, MoveType inWaitForFinish, MoveType inPart, float inWait)
        {
            // With position delay 0.5 and duration 2 (2.5) and rotation delay 0 and duration 3
            // (3), rotation becomes _longest. The returned wait only grows for parts in the wait
            // mask.
            float time = inDelay + inTween.Duration();
            if (time > _longestTime)
            {
                _longest = inTween;
                _longestTime = time;
            }
            return (inWaitForFinish & inPart) != 0 ? Mathf.Max(inWait, time) : inWait;
        }

        public Tween _longest;
        public float _longestTime;

        /// <summary>
        /// Reached through the completion callback of the play's longest tween, or through FinishX
        /// on that tween.
        /// </summary>
        public void OnFinished()
        {
            done = true;
            StopSoundsAndEffects();
            PlaySoundGroup(finishSoundGroup, finishSoundPoint, finishSoundAttachToPoint, finishSoundVolume);
            PlayFx(finishFx, finishFxPoint, finishFxAttachToPoint);
        }

        /// <summary>
        /// Always uses the mover's own settings and plays forward, non-additive, toward the finish
        /// point.
        /// </summary>
        public float PlayWith(MoveType inMoveType)
        {
            Vector3 rotationTarget = finishWorldPoint != null ? finishWorldPoint.eulerAngles : rectTransform.eulerAngles;
            Vector3 scaleTarget = finishWorldPoint != null ? finishWorldPoint.localScale : rectTransform.localScale;
            MoveType play = (useSettings.CanPosition(inMoveType) ? MoveType.Position : MoveType.None) | (useSettings.CanRotation(inMoveType) ? MoveType.Rotation : MoveType.None) | (useSettings.CanScale(inMoveType) ? MoveType.Scale : MoveType.None);
            float wait = Play(play, play, positionSpace, PositionDirection.World, positionDelay, positionDuration, positionLoops, positionEaseType, positionLoopType,
                rotationTarget, rotateMode, rotationSpace, rotationDelay, rotationDuration, rotationLoops, rotationEaseType, rotationLoopType,
                scaleTarget, scaleDelay, scaleDuration, scaleLoops, scaleEaseType, scaleLoopType, positionDurationBasedOnDistance, false, false, false, false);
            // Applied after Play, so only the longest part pingpongs forever.
            if (pingpong && tween != null)
                tween.SetLoops(-1, loopType);
            return wait;
        }

        public void PlayPosition()
        {
            PlayWith(MoveType.Position);
        }
        public void PausePosition()
        {
            positionTweener.Pause();
        }
        public void PlayRotation()
        {
            PlayWith(MoveType.Rotation);
        }
        public void PauseRotation()
        {
            rotationTweener.Pause();
        }
        public void PlayScale()
        {
            PlayWith(MoveType.Scale);
        }
        public void PauseScale()
        {
            scaleTweener.Pause();
        }


        #region Quick Play
        public void PlayAll()
        {
            PlayWith(MoveType.All);
        }

        public void PauseAll()
        {
            PausePosition();
            PauseRotation();
            PauseScale();
        }

        /// <summary>
        /// Kill without completing does not fire OnComplete, so OnFinished and the finish sound do
        /// not run.
        /// </summary>
        public void StopAll()
        {
            StopPosition(false);
            StopRotation(false);
            StopScale(false);
            StopSoundsAndEffects();
        }
        #endregion

        #region Finish none done instantly
        public void FinishPosition()
        {
            // Kill(true) jumps to the end and fires OnComplete; if this tweener is the play's
            // tween, OnFinished runs.
            positionTweener.Kill(true);
        }
        public void StopPosition(bool requirePlaying = true)
        {
            // With the default, only a playing tweener is killed. Play passes false so the old
            // tweener is always killed.
            if (!requirePlaying || positionTweener.IsPlaying())
                positionTweener.Kill();
        }
        public void FinishRotation()
        {
            rotationTweener.Kill(true);
        }
        public void StopRotation(bool requirePlaying = true)
        {
            if (!requirePlaying || rotationTweener.IsPlaying())
                rotationTweener.Kill();
        }
        public void FinishScale()
        {
            scaleTweener.Kill(true);
        }
        public void StopScale(bool requirePlaying = true)
        {
            if (!requirePlaying || scaleTweener.IsPlaying())
                scaleTweener.Kill();
        }

        #endregion


        public PlaySoundResult PlaySoundGroup(PoolNames.MasterAudioSound inSound, Transform inPoint, bool inAttach, float inVolume = 1f)
        {
            // Returns null for a null sound or one with playSound off; otherwise plays the group
            // named by the enum.
            return inSound == null || !inSound.playSound ? null : PlaySoundGroup(inSound.group.ToString(), inPoint, inAttach, inVolume);
        }

        public PlaySoundResult PlaySoundGroup(string inSoundGroup, Transform inPoint, bool inAttach, float inVolume = 1f)
        {

            if (inSoundGroup == null)
                return null;

            // With no point, the sound is played without a position.
            if (inPoint == null)
                return MasterAudio.PlaySound(inSoundGroup, inVolume);

            // Attached sounds follow the point; otherwise the sound plays at the point's position.
            if (inAttach)
                return MasterAudio.PlaySound3DFollowTransform(inSoundGroup, inPoint, inVolume);

            return MasterAudio.PlaySound3DAtTransform(inSoundGroup, inPoint, inVolume);
        }


        /// <summary>
        /// Spawns the effect from the pool. With no point, the pool's own placement is used; with a
        /// point, the effect takes that point's pose and is parented to it when attach is set.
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


        public void OnDisable()
        {
            // Only the looping sound and effect are released; the tweeners are left as they are.
            StopSoundsAndEffects();
        }

        public void StopSoundsAndEffects()
        {
            // The fields are cleared afterwards, so repeated calls do nothing more.
            if (_loopingSound != null)
                _loopingSound.StopSound();
            _loopingSound = null;

            if (_loopingFx != null)
                PoolManager.TryGetPoolManager().DespawnObject(_loopingFx);
            _loopingFx = null;
        }

        public void OnDrawGizmos()
        {
        }




    }
}
