/*
 * Collects the player's serialized settings blocks: display, movement feel, difficulty modifiers,
 * a named stat table, the feet motor, button input and the intro animator state. It also holds two
 * switches. Setting BirdMode turns the feet collider off or on. Setting invisible toggles the
 * renderers under the player. Both setters store their backing field first, so reading the
 * property afterwards gives the value that was set even when no feet collider is assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Riding the bird (the phoenix): bird mode hides the player's own body, gear and collision.
public partial class Player
{
    [Serializable]
    public class DisplaySettings
    {
        public float crouchHeight = 1f;
        public bool forceUnarmedForMelee;
        public bool usePopWeapon;
        public bool isPopulatingGear;
    }

    [Serializable]
    public class MovementJuice
    {
        public float forwardLeanOffset;
        public float forwardStrafeLeanOverall;
    }

    [Serializable]
    public class MovementStats
    {
        public float defensiveModifier = 1f;
        public float offensiveModifier = 1f;

        /// <summary>
        /// Overwrites both modifiers. Neither is scaled, and both start at 1.
        /// </summary>
        public void ApplyDifficulties(float inDefensive, float inOffensive)
        {
            defensiveModifier = inDefensive;
            offensiveModifier = inOffensive;
        }
    }

    [Serializable]
    public class StatTable
    {
        public List<string> names = new List<string>();
        public List<float> values = new List<float>();

        /// <summary>
        /// Values are matched to names by list position. An unknown name, or a name whose position
        /// has no value, gives 1: with names [speed] and no values, speed reads 1.
        /// </summary>
        public float GetStatFloat(string inName)
        {
            int index = names.IndexOf(inName);
            return index >= 0 && index < values.Count ? values[index] : 1f;
        }
    }

    [Serializable]
    public class StatHub
    {
        public StatTable stats = new StatTable();
    }

    [Serializable]
    public class Motor
    {
        [Tooltip("The collision of the feet")]
        public Collider feet;
        public MotorMovement movement = new MotorMovement();
    }

    public struct InputAction
    {
        public bool IsPressed;
        public bool IsReleased;
    }

    [Serializable]
    public class InputMap
    {
        /// <summary>
        /// GetButtonDown and GetButtonUp are true only during the frame the button goes down or up,
        /// so this must be read every frame.
        /// </summary>
        public InputAction GetAction(string inName)
        {
            return new InputAction { IsPressed = Input.GetButtonDown(inName), IsReleased = Input.GetButtonUp(inName) };
        }
    }

    [Serializable]
    public class IntroAnimation
    {
        public Animator animator;
        public int state;

        /// <summary>
        /// The state is kept even without an animator, which receives it through its IntroState
        /// integer.
        /// </summary>
        public void SetState(int inState)
        {
            state = inState;
            if (animator != null)
                animator.SetInteger("IntroState", inState);
        }
    }

    [Serializable]
    public class StuckState
    {
        public bool isStuck;

        /// <summary>
        /// Converts to true for any non-null instance. isStuck takes no part in the conversion.
        /// </summary>
        public static implicit operator bool(StuckState inState) { return inState != null; }
    }

    [Header("Bird")]
    public DisplaySettings display = new DisplaySettings();
    public MovementJuice movementJuice = new MovementJuice();
    public MovementStats playerMovementStats = new MovementStats();
    public StatHub hub = new StatHub();
    public Motor motor = new Motor();
    public InputMap playerInput = new InputMap();
    public IntroAnimation introAnim = new IntroAnimation();
    public StuckState playerInventory = new StuckState();
    public bool InvisiblePoseOff;
    public bool IKControlPosition = true;
    public bool _birdMode;
    public bool _invisible;

    public bool BirdMode
    {
        get { return _birdMode; }
        set
        {
            // Only the feet collider is switched. Other colliders and renderers stay as they are.
            _birdMode = value;
            if (motor.feet != null)
                motor.feet.enabled = !value;
        }
    }

    // An invisible player shows none of its renderers.
    public bool invisible
    {
        get { return _invisible; }
        set
        {
            _invisible = value;
            // GetComponentsInChildren skips inactive objects by default, so renderers under
            // objects that are inactive now keep their old state when those objects come back.
            foreach (Renderer r in GetComponentsInChildren<Renderer>())
                r.enabled = !value;
        }
    }
}
