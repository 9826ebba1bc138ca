/*
 * SRRange adds a ranged weapon's category, rating, damage, name, projectile kind and health to an
 * item with a passive, and it can always be equipped.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Data
{
    public class SRRange : SRItemWithPassive
    {
        public SubCategory subCategory;
        public int rating;
        public float damage;
        public string displayName;
        [Tooltip("The kind of projectile (SRProjectile.ProjectileType) the weapon shoots")]
        public int _projectileTypeIndex;
        public float _maximumHealth;

        public override bool AbleToEquip { [MethodImpl(MethodImplOptions.NoInlining)] get => true; }
    }
}
