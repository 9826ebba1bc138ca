using System.Collections.Generic;
using UnityEngine;

// What a held melee weapon asks of the player: the procedural attack's arm constraints, the swing's trail and speed,
// the stats that scale its damage, the tool belt, and the bleeding of a hit.
public partial class Player
{
    [Header("Melee")]
    public bool ProceduralAttackingActive;
    public int _armConstraintCount;
    [Tooltip("The player's attack stats, added to a melee weapon's damage")]
    public float totalStats;
    [Tooltip("How much the worn gear scales the stats")]
    public float gearStatEffect = 1f;
    public XftWeapon.XWeaponTrail WeaponTrail;
    public bool RemoveTrailRenderer;
    public float PlayerSpeedMultipliers = 1f;
    public bool HasSkill;
    public int CurrentStatUsingIndex;
    public List<string> toolBelt = new List<string>();
    public bool toolBeltDataDirty;
    public bool toolBeltSlotsDataDirty;
    public int lastToolBeltIndex = -1;

    // One more arm constraint applied by the procedural attack.
    public void ConstraintCounter()
    {
        ++_armConstraintCount;
    }

    public float TotalStatEffectGear()
    {
        return gearStatEffect;
    }

    public void RemoveNamedItemFromBelt(string inName)
    {
        if (toolBelt.Remove(inName))
            toolBeltDataDirty = true;
    }

    // The blood of the last swing's hit, where it hit.
    public void BleedingEffect(bool inUseHitPoint, Vector3 inPoint, Vector3 inNormal)
    {
        if (inUseHitPoint)
            SpawnHitEffect(inPoint, inNormal == Vector3.zero ? Vector3.zero : Quaternion.LookRotation(inNormal).eulerAngles, OnHitType.Slash);
    }
}
