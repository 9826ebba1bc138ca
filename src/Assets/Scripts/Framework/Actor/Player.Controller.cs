/*
 * Keeps the player data that the controller reads and writes: a rain wetness value, a holster
 * state linked back to its player, grab and attach bones, and a ground sensor that casts downward.
 * AwakeController links the holster state to this player. It falls back to the player's own
 * transform when no grab sensor is set, and it clears the fall sensor before casting it.
 * UpdateController casts again on each call without clearing. The sensor keeps its last hit
 * between casts, so readers see the result of the latest UpdateFallTracker. Dynamic bone sway
 * builds up in one clamped velocity until it is cleared.
 */
using System;
using UnityEngine;

// What the PlayerController reads from the player: the fall tracker under it, grabbing bones and the dynamic bone sway.
public partial class Player
{
    [Serializable]
    public class RainCover
    {
        [Tooltip("How wet the player is, 0 to 1")]
        public float coverage;

        public void ResetCoverage() { coverage = 0f; }
    }

    [Serializable]
    public class WeaponHolderState
    {
        public Player _owner;
        public bool scopeAtRest = true;
        public bool holstered;

        // Puts the weapon back to its regular holster and the player to idle.
        public void RequestUnequipToRegularWithIdle()
        {
            // Until AwakeController links the owner, this does nothing and leaves the holstered
            // flag unchanged.
            if (_owner == null)
                return;
            holstered = true;
            _owner.state.ChangeState(PlayerStateType.Idle);
        }

        public void SetScopePosition(bool inAtRest) { scopeAtRest = inAtRest; }
    }

    [Header("Controller")]
    public FallTracker FallTracker = new FallTracker();
    public RainCover PlayerRain = new RainCover();
    public WeaponHolderState WeaponHolder = new WeaponHolderState();
    [Tooltip("Where the player's grab reaches from")]
    public Transform ClosestGrabbableSensor;
    public Transform[] attachBones = new Transform[0];
    [Tooltip("How deep the water must be, over the player's height, to swim deep")]
    public float SwimmingDeepDot = 0.5f;
    public float dynamicBoneAdjustLimit = 0.1f;
    public float dynamicBoneTargetLimit = 0.1f;
    public Vector3 _dynamicBoneVelocity;

    partial void AwakeController()
    {
        WeaponHolder._owner = this;
        // A missing grab sensor falls back to the player's own transform, so the field is not null
        // once this has run.
        if (ClosestGrabbableSensor == null)
            ClosestGrabbableSensor = transform;
        // Passing true clears any stored hit before the first cast.
        UpdateFallTracker(true);
    }

    partial void UpdateController()
    {
        UpdateFallTracker(false);
    }

    /// <summary>
    /// Casts from the player's position, and inReset first clears the stored hit.
    /// </summary>
    public void UpdateFallTracker(bool inReset)
    {
        FallTracker.Sensor.Cast(transform, inReset);
    }

    // Sway of the dynamic bones follows what the player is attached to, within the adjust limit.
    public void AddDynamicBoneVelocity(Vector3 inVelocity)
    {
        // Velocities add up and the length of the sum is clamped. With limit 0.1, adding
        // (0.08,0,0) twice gives (0.1,0,0), not (0.16,0,0).
        _dynamicBoneVelocity = Vector3.ClampMagnitude(_dynamicBoneVelocity + inVelocity, dynamicBoneAdjustLimit);
    }

    public void ClearDynamicBoneAdjust()
    {
        _dynamicBoneVelocity = Vector3.zero;
    }

    // The attach bone nearest the point; false when the player has none.
    public bool ClosestAttachBone(Vector3 inPoint, out Transform outBone)
    {
        // Stays null when the array is empty or holds only null entries, which makes the result
        // false.
        outBone = null;
        float best = float.MaxValue;
        foreach (Transform bone in attachBones)
        {
            if (bone == null)
                continue;
            // Squared distances rank the same as distances and need no square root.
            float sqr = (bone.position - inPoint).sqrMagnitude;
            // Only a strictly smaller distance replaces the best, so on a tie the earlier bone is
            // kept.
            if (sqr < best)
            {
                best = sqr;
                outBone = bone;
            }
        }
        return outBone != null;
    }
}

// Tracks the ground under a falling character with a cast down from it.
[Serializable]
public class FallTracker
{
    public enum HitType { None, Ground, Water }

    public struct HitInformation
    {
        public HitType hitType;
        public Vector3 point;
        public bool grounded;

        public HitType GetHitType() { return hitType; }
    }

    [Serializable]
    public class FallSensor
    {
        [Tooltip("How far down the sensor looks for ground")]
        public float castDistance = 5f;
        [Tooltip("Closer than this the character snaps onto the ground")]
        public float SnapOnDistance = 0.3f;
        /// <summary>
        /// All bits are set, so by default every layer counts as ground.
        /// </summary>
        public LayerMask groundMask = ~0;
        public bool deadZone;
        public HitInformation _hit;
        [Tooltip("The fall velocity is kept between these lengths and elevations")]
        public CoreMath.Polar2D SnapLimitVectorPolarLerpStart = new CoreMath.Polar2D(0f, -Mathf.PI * 0.5f);
        public CoreMath.Polar2D SnapLimitVectorPolarLerpEnd = new CoreMath.Polar2D(50f, Mathf.PI * 0.5f);

        public void SetDeadZone(bool inDeadZone) { deadZone = inDeadZone; }

        public HitInformation GetOverallHitInformation() { return _hit; }

        public bool ReadRequiredOverallHitInformation(out Vector3 outPosition, out bool outGrounded)
        {
            outPosition = _hit.point;
            outGrounded = _hit.grounded;
            // Returns false after a miss or while the dead zone is on. The stored point and
            // grounded flag are still handed out, and after a miss they are zero and false.
            return _hit.hitType != HitType.None && !deadZone;
        }

        public void Cast(Transform inFrom, bool inReset)
        {
            if (inReset)
                _hit = default(HitInformation);
            // With no transform, the stored hit is left as it is; it is cleared only when inReset
            // is true.
            if (inFrom == null)
                return;
            RaycastHit hit;
            // The ray starts 0.1 above the position, so ground right at the feet is still hit. A
            // hit on the caster's own hierarchy counts as a miss and clears the hit.
            if (Physics.Raycast(inFrom.position + Vector3.up * 0.1f, Vector3.down, out hit, castDistance, groundMask) && !hit.transform.IsChildOf(inFrom))
            {
                // A trigger collider counts as water, and any other collider counts as ground.
                _hit.hitType = hit.collider.isTrigger ? HitType.Water : HitType.Ground;
                _hit.point = hit.point;
                // The 0.1 start offset is taken off the hit distance. A hit at 0.35 is 0.25 below
                // the feet, which is within the default snap distance of 0.3, so the player counts
                // as grounded.
                _hit.grounded = hit.distance - 0.1f <= SnapOnDistance;
            }
            else
                _hit = default(HitInformation);
        }
    }

    public FallSensor Sensor = new FallSensor();
}
