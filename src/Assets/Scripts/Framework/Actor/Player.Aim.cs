/*
 * Holds the player's bow-aiming state. The arm IK component carries the drawing-hand target and a
 * coroutine that fades the cloth weight from 0 to 1. Plain serializable records hold the cloth
 * lock, the per-hand animation event states and the bow hand. Animation events set these records
 * through their setters. AwakeAim makes sure an IK component exists, and UpdateAim counts the
 * release wait down each frame.
 */
using System;
using System.Collections;
using UnityEngine;

// Aiming the bow: the arm IK, the cloth lock on the drawing hand and the animation events that pose the hands.
public partial class Player
{
    [Serializable]
    public class HandIKInfo
    {
        public bool operate = true;
        public Vector3 targetPosition;
    }

    /// <summary>
    /// A nested MonoBehaviour, so AwakeAim can find it on a child object or add it to the player.
    /// </summary>
    public class AimIKControl : MonoBehaviour
    {
        public Transform _bowIKAttachPoint;
        public HandIKInfo _rhInfo = new HandIKInfo();
        public bool _pushBackArm;
        public bool _attachedBow;
        public bool _ikGoalsStarted;
        [Tooltip("Seconds the cloth takes to follow the hand one way")]
        public float clothTime = 0.2f;
        public float clothWeight;

        // Blends the cloth lock in over the cloth time.
        public IEnumerator SetClothOneWay()
        {
            // With clothTime 0.2 and 0.05 s frames, the weight goes 0, 0.25, 0.5, 0.75, and then
            // the line after the loop sets it to 1. It uses scaled time, so the blend pauses when
            // the game's time scale is 0.
            for (float t = 0f; t < clothTime; t += Time.deltaTime)
            {
                clothWeight = t / clothTime;
                yield return null;
            }
            // Ensures the weight ends at exactly 1; when clothTime is 0 or less the loop never
            // runs and the weight jumps straight to 1.
            clothWeight = 1f;
        }
    }

    [Serializable]
    public class ArrowEventControl
    {
        public bool clothLocked;

        public void ToggleOnCloth() { clothLocked = true; }
        public void ToggleOffCloth() { clothLocked = false; }
    }

    [Serializable]
    public class AnimHand
    {
        public Transform bone;
        public UberlightAnimationEvent state;
    }

    [Serializable]
    public class PlayerAnimEvents
    {
        public AnimHand rightHand = new AnimHand();
        public AnimHand leftHand = new AnimHand();
        public Transform aimLookAt;
        public UberlightAnimationEvent currentState;
        public bool arrowLoaded;
        public bool bowAimLookAt;
        public bool statesFilled;

        /// <summary>
        /// Resets both hands to DEFAULT and marks the states as filled.
        /// </summary>
        public void FillAnimationStates()
        {
            rightHand.state = UberlightAnimationEvent.DEFAULT;
            leftHand.state = UberlightAnimationEvent.DEFAULT;
            statesFilled = true;
        }

        public void SetAnimationState(UberlightAnimationEvent inState) { currentState = inState; }
        /// <summary>
        /// A null hand is ignored.
        /// </summary>
        public void SetAnimationState(AnimHand inHand, UberlightAnimationEvent inState) { if (inHand != null) inHand.state = inState; }
        public void ArrowEventLoad() { arrowLoaded = true; }
        public Weapon.Bow.Hand bowHand;
        public void UpdateHand(Weapon.Bow.Hand inHand) { bowHand = inHand; }

        /// <summary>
        /// A null look-at clears the flag and leaves the aim target where it was.
        /// </summary>
        public void ToggleBowAimLookAt(Transform inLookAt)
        {
            bowAimLookAt = inLookAt != null;
            if (aimLookAt != null && inLookAt != null)
                aimLookAt.position = inLookAt.position;
        }
    }

    [Header("Aim")]
    public AimIKControl IKControl;
    public ArrowEventControl arrowEventControl = new ArrowEventControl();
    public PlayerAnimEvents playerAnimEvents = new PlayerAnimEvents();
    [Tooltip("1 when the cloth is locked to the drawing hand")]
    public int clothLockState;
    public bool aimIKOverride;
    [Tooltip("Seconds the bow waits before it lets go of a forced nock or aim")]
    public float _waitToRelease = 0.5f;
    public float _curTime;

    partial void UpdateAim()
    {
        // Counts down in scaled time and stops at 0 instead of going negative.
        if (_curTime > 0f)
            _curTime = Mathf.Max(0f, _curTime - Time.deltaTime);
    }

    partial void AwakeAim()
    {
        // GetComponentInChildren also searches the player's own object, so a component is added
        // only when none exists anywhere in the hierarchy.
        if (IKControl == null)
            IKControl = GetComponentInChildren<AimIKControl>();
        if (IKControl == null)
            IKControl = gameObject.AddComponent<AimIKControl>();
    }
}

public enum UberlightAnimationEvent
{
    DEFAULT,
    HAND_R_AND_BACK,
    HAND_L_AND_BACK,
    BOW_AIM_BACK
}
