/*
 * Holds the state that the game mode sets and reads on the player: equipment, wearable, moveset
 * and jump flags, the lock-on target and how the character moves. Most members only store what
 * they are given. The jump setter also fires an animator trigger. The lock-on search scans every
 * Character within range and view and keeps the farthest. The two move calls switch the physics
 * character between agent and physics mode and may place the player at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalneRex;
using UnityEngine;

public enum LockOnStateType
{
    Lost,
    Acquired
}

public enum LockOnCycleType
{
    Longest
}

// What InGameMode drives on the player each frame: the input stick, lock-on, equipment and the moves it allows.
public partial class Player
{
    public class LastFrameEquipped
    {
        public bool dequip;
        public int lastStance;
    }

    public class HandItem
    {
        public bool CanSail;
    }

    public class VisibleParams
    {
        public bool attackLockOnButtonPressed;
        public bool lockOnTriggerCycleAllowed;
        public Transform lockOnCurTarget;
        public HandItem equipmentMainHand;
        public HandItem equipmentOffHand;
    }

    public class FilterEffect
    {
        public bool useCast;
        public bool useInfuse;
    }

    public class Filter
    {
        public FilterEffect filterEffect = new FilterEffect();
    }

    public const float LockOnSearchTimeout = 0.5f;

    public PhysicsCharacter _physicsCharacter = new PhysicsCharacter();
    public VisibleParams _visibleParameters = new VisibleParams();
    public List<(string, Filter)> _filters = new List<(string, Filter)>();
    public GrapplingHook _currentGrapplingHook;
    public PlayerAttackEquipment _equipped;
    public LastFrameEquipped _lastFrameEquipped;
    public PlayerEquipmentState _abilityStates;
    public string _wearable;
    public float _wearableBlur;
    /// <summary>
    /// Starts at float.MinValue, so the first timed lock-on search is never skipped.
    /// </summary>
    public float _lockOnSearchTime = float.MinValue;
    public bool _movesetTransitionPrepared;
    public bool _canDoubleJump;
    public bool _locked;
    public bool _forceJump;

    public PhysicsCharacter PhysicsCharacter => _physicsCharacter;
    public VisibleParams VisibleParameters => _visibleParameters;
    public List<(string, Filter)> Filters => _filters;
    public GrapplingHook CurrentGrapplingHook => _currentGrapplingHook;
    public PlayerAttackEquipment Equipped => _equipped;
    public bool Locked => _locked;
    public bool IsGameplayLocked { get; set; }
    // A jump asked for by the input sets the animator's Jump trigger, which takes it to the Jump state.
    public bool ForceJump { get { return _forceJump; } set { _forceJump = value; if (value && m_animator != null) m_animator.SetTrigger("Jump"); } }
    public LockOnStateType LockOnState { get; set; }
    public bool LockOnOverride { get; set; }
    public bool LockOnCancelled { get; set; }
    public bool InLookAtPOI { get; set; }
    public bool RightHandUseSword { get; set; }
    public bool LeftHandUseSword { get; set; }
    public bool ChangedWeaponHold { get; set; }

    // The raw axes as the stick that moves the player (length at most 1).
    public Vector3 ProcessPlayerInputUnityInput(float inX, float inY, float inZ)
    {
        // The length is clamped, not each axis. (1,0,1) becomes about (0.71,0,0.71), while
        // (0.3,0,0.4) stays as it is.
        return Vector3.ClampMagnitude(new Vector3(inX, inY, inZ), 1f);
    }

    // Lock on to the enemy in range and view that the cycle type picks (Longest: the farthest).
    public void LockOnCycleEnemies(LockOnCycleType inType, bool inMustRaycastVisible = false, bool inSkipSearchIfNotTimeout = false, float inOverrideSphereRadius = 20f, float inOverrideAngle = 90f)
    {
        // With the skip flag, a search within half a second of the last one is dropped and the old
        // target stays. A search that runs restarts that timer.
        if (inSkipSearchIfNotTimeout && Time.time - _lockOnSearchTime < LockOnSearchTimeout)
            return;
        _lockOnSearchTime = Time.time;
        Transform best = null;
        float bestDistance = 0f;
        // Scans every Character in the scene on each call, skipping this player.
        foreach (Character character in FindObjectsOfType<Character>())
        {
            if (character == this)
                continue;
            Vector3 toTarget = character.transform.position - transform.position;
            float distance = toTarget.magnitude;
            // A target counts as out when it is beyond the radius or turned more than the angle
            // from the player's facing. The angle is measured in 3D, so height counts too.
            if (distance > inOverrideSphereRadius || Vector3.Angle(transform.forward, toTarget) > inOverrideAngle)
                continue;
            // When visibility is required, any blocker outside the target's hierarchy hides it. A
            // line that hits the target, one of its children, or nothing keeps it.
            if (inMustRaycastVisible && Physics.Linecast(transform.position, character.transform.position, out RaycastHit hit) && !hit.transform.IsChildOf(character.transform))
                continue;
            // The farthest target wins, and a tie keeps the earlier one. With targets at 5 and 12
            // inside radius 20, the one at 12 is locked.
            if (best == null || distance > bestDistance)
            {
                best = character.transform;
                bestDistance = distance;
            }
        }
        // With no candidate, the target is cleared and the state becomes Lost.
        _visibleParameters.lockOnCurTarget = best;
        LockOnState = best != null ? LockOnStateType.Acquired : LockOnStateType.Lost;
    }

    public void Equip(PlayerAttackEquipment inEquip, LastFrameEquipped inLastFrameEquipped = null, bool inForceChange = false)
    {
        // Equipping the same item again is ignored unless forced, and the last-frame record is
        // then left unchanged too. Otherwise that record is replaced, with null when none is
        // given.
        if (_equipped == inEquip && !inForceChange)
            return;
        _lastFrameEquipped = inLastFrameEquipped;
        _equipped = inEquip;
    }

    public void PrepareMovesetTransition(bool inPrepare)
    {
        _movesetTransitionPrepared = inPrepare;
    }

    public void SetDoubleJump(bool inAllow)
    {
        _canDoubleJump = inAllow;
    }

    public IEnumerator WearWearable(string inWearable, bool inImmediate, bool inForceFullChange = false, Action inCallback = null)
    {
        if (_wearable != inWearable || inForceFullChange)
            _wearable = inWearable;
        // The wearable is set at the coroutine's first step. Unless immediate, the callback then
        // waits one frame.
        if (!inImmediate)
            yield return null;
        inCallback?.Invoke();
    }

    public void InitAbilityStates(PlayerEquipmentState inStates)
    {
        _abilityStates = inStates;
    }

    public void SetWearableBlur(float inBlur)
    {
        _wearableBlur = inBlur;
    }

    // Move along the nav mesh to the destination, then call inPostFix.
    public void AgentMoveTo(Vector3 inPosition, Quaternion inRotation, bool inUseNewLocation, Action inPostFix = null)
    {
        // Sets agent mode, places the player at once when asked, and runs inPostFix within this
        // same call.
        _physicsCharacter.AgentMode = true;
        if (inUseNewLocation)
            transform.SetPositionAndRotation(inPosition, inRotation);
        inPostFix?.Invoke();
    }

    public void PhysicsMoveTo(Vector3 inPosition, Quaternion inRotation, bool inUseNewLocation)
    {
        // Returns to physics mode, and placing the player is optional, as in AgentMoveTo.
        _physicsCharacter.AgentMode = false;
        if (inUseNewLocation)
            transform.SetPositionAndRotation(inPosition, inRotation);
    }
}
