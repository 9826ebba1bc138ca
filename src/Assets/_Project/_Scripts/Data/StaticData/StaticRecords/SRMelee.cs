/*
 * A melee weapon item record with passives, a sub-category, a rating and damage, which can always
 * be equipped.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Data
{
    public class SRMelee : SRItemWithPassive
    {
        public SubCategory subCategory;
        public int rating;
        public float damage;

        public override bool AbleToEquip { [MethodImpl(MethodImplOptions.NoInlining)] get => true; }
    }
}
