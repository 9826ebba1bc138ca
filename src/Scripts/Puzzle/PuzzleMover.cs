using UnityEngine;
using TalneRex;
using DG.Tweening;
using DarkTonic.MasterAudio;
using System;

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
        [HideInInspector]
        public Tweener rotationTweener;
        [HideInInspector]
        public Tweener scaleTweener;

        public Transform targetTransform;
        public Transform startWorldPoint;
        public Transform finishWorldPoint;

        [Header("Position Settings")]
        public bool positionDurationBasedOnDistance;
        public TransformSpace positionSpace = TransformSpace.World;

        public float positionDelay;
        public float positionDuration;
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

        public Transform loopingFx;
        public Transform loopingFxPoint;
        public bool loopingFxAttachToPoint;

        public Transform finishFx;
        public Transform finishFxPoint;
        public bool finishFxAttachToPoint;

        //storage
        public PlaySoundResult _loopingSound;
        public Transform _loopingFx;
        public float _actualPositionDuration;
        public float _fullPositionDistance;

        public bool cns;

        public bool HasPlayed { get; set; }

        public void Awake()
        {
        }


        /// <summary>
        /// Plays specified movements at once with specified options
        /// </summary>
        public float Play(MoveType inMoveType, MoveType inWaitForFinish, TransformSpace inPositionSpace, PositionDirection inPositionDirection, float inPositionDelay, float inPositionDuration, int inPositionLoops, Ease inPositionEase, LoopType inPositionLoopType, 
            Vector3 inRotation, RotateMode inRotateMode, TransformSpace inRotationSpace, float inRotationDelay, float inRotationDuration, int inRotationLoops, Ease inRotationEase, LoopType inRotationLoopType,
            Vector3 inScale, float inScaleDelay, float inScaleDuration, int inScaleLoops, Ease inScaleEase, LoopType inScaleLoopType,
            bool inPositionDurationBasedOnDistance, bool additive, bool overridePosition, bool overrideRotation, bool overrideScale)
        {
            return 0;
        }

        public void PlayPosition()
        {
        }
        public void PausePosition()
        {
        }
        public void PlayRotation()
        {
        }
        public void PauseRotation()
        {
        }
        public void PlayScale()
        {
        }
        public void PauseScale()
        {
        }


        #region Quick Play
        public void PlayAll()
        {
        }

        public void PauseAll()
        {
        }

        public void StopAll()
        {
        }
        #endregion

        #region Finish none done instantly
        public void FinishPosition()
        {
        }
        public void StopPosition(bool requirePlaying = true)
        {
        }
        public void FinishRotation()
        {
        }
        public void StopRotation(bool requirePlaying = true)
        {
        }
        public void FinishScale()
        {
        }
        public void StopScale(bool requirePlaying = true)
        {
        }

        #endregion


        public PlaySoundResult PlaySoundGroup(string inSoundGroup, Transform inPoint, bool inAttach, float inVolume = 1f)
        {

            if (inSoundGroup == null)
                return null;

            if (inPoint == null)
                return MasterAudio.PlaySound(inSoundGroup, inVolume);

            if (inAttach)
                return MasterAudio.PlaySound3DFollowTransform(inSoundGroup, inPoint, inVolume);

            return MasterAudio.PlaySound3DAtTransform(inSoundGroup, inPoint, inVolume);
        }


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
            StopSoundsAndEffects();
        }

        public void StopSoundsAndEffects()
        {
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
