/*
 * A projectile item record with a sub-category, a projectile kind and a rating. It can always be
 * equipped and stacks up to stackCount, which defaults to one.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Data
{
    public class SRProjectile : SRItem
    {
        public enum ProjectileType
        {
            Standard,
            Explosive,
            Energy,
        }

        public SubCategory subCategory;
        public ProjectileType projectileType;
        public int rating;
        public int stackCount = 1;

        public override bool AbleToEquip    { [MethodImpl(MethodImplOptions.NoInlining)] get => true; }
        public override int StackCount      { [MethodImpl(MethodImplOptions.NoInlining)] get => stackCount; }
    }
}
