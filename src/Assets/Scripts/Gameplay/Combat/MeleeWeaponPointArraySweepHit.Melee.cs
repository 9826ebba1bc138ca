using System;
using System.Collections.Generic;
using UnityEngine;

// The axis of the weapon that the sweep casts along.
public enum Direction { X, Y, Z }

// A hit the sweep keeps following across frames; Max stands for none.
public class ContPerform
{
    public static readonly ContPerform Max = new ContPerform();
    public RaycastHit hit;
}

public partial class MeleeWeaponPointArraySweepHit
{
    // The sweep's damage settings, to put back after an attack changed them.
    [Serializable]
    public class DamageArraySetting
    {
        public float damageAmount;
        public float forceScale;
        public float multiplier;
        public Actor.OnHitType damageType;
    }

    // Listeners of the sweep hitting a kind of surface.
    public class HitEvents
    {
        public event Action<RaycastHit> OnHit;
        public void Hit(RaycastHit inHit) { OnHit?.Invoke(inHit); }
    }

    public Direction raycastDirection = Direction.Z;
    public HitEvents fragileEffect = new HitEvents();
    public HitEvents material = new HitEvents();
    public List<ContPerform> ContCollisions = new List<ContPerform>();
    public Collider _weaponCollider;
    public RaycastHit[] AllHits = new RaycastHit[0];

    public DamageArraySetting ReturnBaseSetting()
    {
        return new DamageArraySetting { damageAmount = damageAmount, forceScale = forceScale, multiplier = multiplier, damageType = damageType };
    }

    public void NewDamageArraySetting(DamageArraySetting inSetting)
    {
        damageAmount = inSetting.damageAmount;
        forceScale = inSetting.forceScale;
        multiplier = inSetting.multiplier;
        damageType = inSetting.damageType;
    }
}
