/*
 * Chooses left and right arm animator actions from inspector-configured rule lists and writes them
 * to the Animator's integer parameters. TryActionLeftArm and TryActionRightArm take a requested
 * action and pick the first rule in their list that matches it. The rule's conditions must also
 * hold against the arm's current action and the priorities held by the other arm and the upper
 * body. The chosen rule's priority and action are then stored. Update re-runs both arms each frame
 * with their current actions and inCheckOnUpdate set, so only rules flagged checkOnUpdate are
 * considered there and an arm drops back to Null once none applies.
 */
using RootMotion.Dynamics;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Assertions;

public class OverrideAnimationController : MonoBehaviour
{
    /// <summary>
    /// Each rule holds the arm action it grants, its priority, and filters on the current state.
    /// The arm methods read checkOnUpdate, priority, the arm action and the four AnimatorAction
    /// arrays.
    /// </summary>
    [Serializable]
    public class OverrideAnimation
    {
        /// <summary>
        /// A rule takes part only in calls whose inCheckOnUpdate equals this value, so calls with
        /// true, as Update makes, and calls with false see separate sets of rules.
        /// </summary>
        public bool checkOnUpdate;
        public int priority;

        public AnimatorActionLeftArm animatorActionLeftArm;
        public AnimatorActionRightArm animatorActionRightArm;

        #region CheckIf

        /// <summary>
        /// Each filter array is skipped when null or empty. Its values are compared as integers
        /// with the arm's current action, not the requested one.
        /// </summary>
        public AnimatorAction[] checkIfEqualToStatesAnimatorAction;
        public AnimatorAction[] checkIfNotEqualToStatesAnimatorAction;
        public AnimatorAction[] checkIfGreaterThanStatesAnimatorAction;
        public AnimatorAction[] checkIfLessThanStatesAnimatorAction;

        public AnimatorActionUpperBody[] checkIfEqualToStatesAnimatorActionUpperBody;
        public AnimatorActionUpperBody[] checkIfNotEqualToStatesAnimatorActionUpperBody;
        public AnimatorActionUpperBody[] checkIfGreaterThanStatesAnimatorActionUpperBody;
        public AnimatorActionUpperBody[] checkIfLessThanStatesAnimatorActionUpperBody;

        [Range(-1, 1)] public int checkNockArrow;
        [Range(-1, 1)] public int checkGrapplingHookAim;
        [Range(-1, 1)] public int checkGrapplingHookPull;
        [Range(-1, 1)] public int checkInCombat;
        [Range(-1, 1)] public int checkWalkOnlyAction;
        [Range(-1, 1)] public int checkDashToggle;
        [Range(-1, 1)] public int checkMeleeOnFire;

        public bool checkWeather;
        [Range(0, 1)] public float weatherIntensityMin;
        [Range(0, 1)] public float weatherIntensityMax;

        public bool checkWind;
        [Range(0, 1)] public float windToPlayerIntensityMin;
        [Range(0, 1)] public float windToPlayerIntensityMax;

        public bool moveSpeedToLayerWeight;
        [Range(0, 8)] public float moveSpeedMin;
        [Range(0, 8)] public float moveSpeedMax;
        [Range(0, 1)] public float layerWeightMin;
        [Range(0, 1)] public float layerWeightMax;

        public BehaviourPuppet.State[] checkIfEqualToStatesPuppet;
        public BehaviourPuppet.State[] checkIfNotEqualToStatesPuppet;

        public PlayerAttackEquipment[] checkIfEqualEquipment;
        public PlayerAttackEquipment[] checkIfNotEqualEquipment;
        #endregion
    }


    /// <summary>
    /// Searched in order, and the first matching rule wins even if a later one has higher priority.
    /// </summary>
    public OverrideAnimation[] overrideAnimationsLeftArm = new OverrideAnimation[0];
    public OverrideAnimation[] overrideAnimationsRightArm = new OverrideAnimation[0];
    public OverrideAnimation[] overrideAnimationsUpperBody = new OverrideAnimation[0];

    /// <summary>
    /// The priority of the rule currently driving each part. An arm may switch only while its own
    /// priority does not exceed the highest of the candidate rule's, the other arm's and the upper
    /// body's.
    /// </summary>
    public int _leftArmPriority;
    public int _rightArmPriority;
    public int _upperBodyPriority;

    /// <summary>
    /// Set after a failed match. The first miss zeroes the arm's priority, and later misses leave
    /// it as it is.
    /// </summary>
    public bool _leftArmWeightNeedsReset;
    public bool _rightArmWeightNeedsReset;
    public bool _upperBodyWeightNeedsReset;


    public AnimatorActionLeftArm _animatorActionLeftArm;
    /// <summary>
    /// When true, the current action was already written to the Animator by a call with
    /// inCheckOnUpdate set, so further such calls with the same action skip SetInteger.
    /// </summary>
    public bool _leftArmSetNonUpdate;
    public AnimatorActionRightArm _animatorActionRightArm;
    public bool _rightArmSetNonUpdate;
    public AnimatorActionUpperBody _animatorActionUpperBody;
    public bool _upperBodySetNonUpdate;

    public Animator _animator;
    public Player _player;

    [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // The Player is looked up above the Animator when one is assigned, otherwise above this
        // component.
        _player = _animator ? _animator.GetComponentInParent<Player>() : GetComponentInParent<Player>();

        if (!_animator) return;
        // All three part parameters start at Null so the Animator begins with no override action
        // on any part.
        _animator.SetInteger("UpperBodyAction", (int)AnimatorActionUpperBody.Null);
        _animator.SetInteger("LeftArmAction", (int)AnimatorActionLeftArm.Null);
        _animator.SetInteger("RightArmAction", (int)AnimatorActionRightArm.Null);
    }
    [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool TryActionLeftArm(AnimatorActionLeftArm inLeftArmAction, bool inCheckOnUpdate = false)
    {
        #region LocalCheckFunctions
        bool localMeetCondition(OverrideAnimation itOverrideAnimation)
        {
            if (itOverrideAnimation.checkOnUpdate != inCheckOnUpdate) return false;

            // Takes the highest of the upper body priority, the right arm priority and the rule's
            // own. For example, upper body 2, right arm 1 and rule 0 give 2.
            var overridePriority = _upperBodyPriority > (_rightArmPriority > itOverrideAnimation.priority ? _rightArmPriority : itOverrideAnimation.priority)
                            ? _upperBodyPriority : (_rightArmPriority > itOverrideAnimation.priority ? _rightArmPriority : itOverrideAnimation.priority);
            bool arrayEqual = (itOverrideAnimation.checkIfEqualToStatesAnimatorAction != null && itOverrideAnimation.checkIfEqualToStatesAnimatorAction.Length > 0)
                ? System.Array.Exists(itOverrideAnimation.checkIfEqualToStatesAnimatorAction, (i) => (int)i == (int)_animatorActionLeftArm) : true;
            bool arrayNotEqual = (itOverrideAnimation.checkIfNotEqualToStatesAnimatorAction != null && itOverrideAnimation.checkIfNotEqualToStatesAnimatorAction.Length > 0)
                ? !System.Array.Exists(itOverrideAnimation.checkIfNotEqualToStatesAnimatorAction, (i) => (int)i == (int)_animatorActionLeftArm) : true;
            // Passes when every listed value is below the current left arm action, meaning the
            // current action exceeds all of them. The next check is the reverse.
            bool arrayGreatThanMyStates = (itOverrideAnimation.checkIfGreaterThanStatesAnimatorAction
                != null && itOverrideAnimation.checkIfGreaterThanStatesAnimatorAction.Length > 0)
                ? itOverrideAnimation.checkIfGreaterThanStatesAnimatorAction.All(x => (int)x < (int)_animatorActionLeftArm) : true;
            bool arrayMyStatesLessThanStates = (itOverrideAnimation.checkIfLessThanStatesAnimatorAction
                != null && itOverrideAnimation.checkIfLessThanStatesAnimatorAction.Length > 0)
                ? itOverrideAnimation.checkIfLessThanStatesAnimatorAction.All(x => (int)x > (int)_animatorActionLeftArm) : true;

            // The requested action must equal the rule's action exactly, and the left arm's
            // present priority must not exceed overridePriority.
            return (inLeftArmAction == itOverrideAnimation.animatorActionLeftArm)
                && _leftArmPriority <= overridePriority
                && (arrayEqual && arrayNotEqual && arrayGreatThanMyStates && arrayMyStatesLessThanStates);
        }

        #endregion

        var selected = System.Array.Find(overrideAnimationsLeftArm, (i) => localMeetCondition(i));
        if (selected != null)
        {
            _leftArmPriority = selected.priority;

            // When the current action's flags do not include the selected action's, the write-once
            // flag is cleared so the new value reaches the Animator even from an Update pass.
            if (!_animatorActionLeftArm.HasFlag(selected.animatorActionLeftArm))
                _leftArmSetNonUpdate = false;
            _animatorActionLeftArm = selected.animatorActionLeftArm;

            if (_animator && _leftArmSetNonUpdate == false)
            {
                _animator.SetInteger("LeftArmAction", (int)_animatorActionLeftArm);
                // Calls with false keep the flag false and write every time. Update passes true,
                // so its next pass with an unchanged action skips the write.
                _leftArmSetNonUpdate = inCheckOnUpdate;
            }

            _leftArmWeightNeedsReset = false;

            // Always true in this branch, since the flag was just cleared.
            return _leftArmWeightNeedsReset == false;
        }
        else
        {
            // Only the first miss after a match releases the arm's priority, which lets a later
            // rule of any priority take over.
            if (!_leftArmWeightNeedsReset)
            {
                _leftArmPriority = 0;
            }
            _leftArmWeightNeedsReset = true;

            // Falling back to Null follows the same write-once rule as selecting an action.
            if (_animatorActionLeftArm != AnimatorActionLeftArm.Null)
                _leftArmSetNonUpdate = false;
            _animatorActionLeftArm = AnimatorActionLeftArm.Null;
            if (_animator && _leftArmSetNonUpdate == false)
            {
                _animator.SetInteger("LeftArmAction", (int)AnimatorActionLeftArm.Null);
                _leftArmSetNonUpdate = inCheckOnUpdate;
            }
        }
        return false;
    }
    [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool TryActionRightArm(AnimatorActionRightArm inRightArmAction, bool inCheckOnUpdate = false)
    {
        #region LocalCheckFunctions

        bool localMeetCondition(OverrideAnimation itOverrideAnimation)
        {
            if (itOverrideAnimation.checkOnUpdate != inCheckOnUpdate) return false;

            // Mirrors the left arm, with the left arm's priority taking the other arm's place in
            // the maximum.
            var overridePriority = _upperBodyPriority > (_leftArmPriority > itOverrideAnimation.priority ? _leftArmPriority : itOverrideAnimation.priority)
                              ? _upperBodyPriority : (_leftArmPriority > itOverrideAnimation.priority ? _leftArmPriority : itOverrideAnimation.priority);


            bool arrayEqual = (itOverrideAnimation.checkIfEqualToStatesAnimatorAction != null && itOverrideAnimation.checkIfEqualToStatesAnimatorAction.Length > 0)
                ? System.Array.Exists(itOverrideAnimation.checkIfEqualToStatesAnimatorAction, (i) => (int)i == (int)_animatorActionRightArm) : true;
            bool arrayNotEqual = (itOverrideAnimation.checkIfNotEqualToStatesAnimatorAction != null && itOverrideAnimation.checkIfNotEqualToStatesAnimatorAction.Length > 0)
                ? !System.Array.Exists(itOverrideAnimation.checkIfNotEqualToStatesAnimatorAction, (i) => (int)i == (int)_animatorActionRightArm) : true;
            bool arrayGreatThanMyStates = (itOverrideAnimation.checkIfGreaterThanStatesAnimatorAction != null
                && itOverrideAnimation.checkIfGreaterThanStatesAnimatorAction.Length > 0)
                ? itOverrideAnimation.checkIfGreaterThanStatesAnimatorAction.All(x => (int)x < (int)_animatorActionRightArm) : true;
            bool arrayMyStatesLessThanStates = (itOverrideAnimation.checkIfLessThanStatesAnimatorAction != null
                && itOverrideAnimation.checkIfLessThanStatesAnimatorAction.Length > 0)
                ? itOverrideAnimation.checkIfLessThanStatesAnimatorAction.All(x => (int)x > (int)_animatorActionRightArm) : true;

            return (inRightArmAction == itOverrideAnimation.animatorActionRightArm)
                   && _rightArmPriority <= overridePriority
                   && (arrayEqual && arrayNotEqual && arrayGreatThanMyStates && arrayMyStatesLessThanStates);
        }


        #endregion

        // The rest mirrors TryActionLeftArm, using the right arm fields and the RightArmAction
        // parameter.
        var selected = System.Array.Find(overrideAnimationsRightArm, (i) => localMeetCondition(i));
        if (selected != null)
        {
            _rightArmPriority = selected.priority;

            if (!_animatorActionRightArm.HasFlag(selected.animatorActionRightArm))
                _rightArmSetNonUpdate = false;
            _animatorActionRightArm = selected.animatorActionRightArm;

            if (_animator && _rightArmSetNonUpdate == false)
            {
                _animator.SetInteger("RightArmAction", (int)_animatorActionRightArm);
                _rightArmSetNonUpdate = inCheckOnUpdate;
            }


            _rightArmWeightNeedsReset = false;

            return _rightArmWeightNeedsReset == false;
        }
        else
        {
            if (!_rightArmWeightNeedsReset)
            {
                _rightArmPriority = 0;

            }
            _rightArmWeightNeedsReset = true;

            if (_animatorActionRightArm != AnimatorActionRightArm.Null)
                _rightArmSetNonUpdate = false;
            _animatorActionRightArm = AnimatorActionRightArm.Null;
            if (_animator && _rightArmSetNonUpdate == false)
            {
                _animator.SetInteger("RightArmAction", (int)AnimatorActionRightArm.Null);
                _rightArmSetNonUpdate = inCheckOnUpdate;
            }

        }
        return false;
    }

    [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
        // Snapshots the current actions, so each arm re-requests the action it already holds and
        // keeps it while a checkOnUpdate rule still matches.
        var animatorActionLeftArmCheckOnUpdate = _animatorActionLeftArm;
        var animatorActionRightArmCheckOnUpdate = _animatorActionRightArm;

        // The right arm runs first, so any priority change it makes is already seen by the left
        // arm's overridePriority in the same frame.
        TryActionRightArm(animatorActionRightArmCheckOnUpdate, true);
        TryActionLeftArm(animatorActionLeftArmCheckOnUpdate, true);
    }
}
