/*
 * A grappling hook item record with passives, a sub-category and a rating, which can always be
 * equipped.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Data
{
    public class SRGrapplingHook : SRItemWithPassive
    {
        public SubCategory subCategory;
        public int rating;

        public override bool AbleToEquip { [MethodImpl(MethodImplOptions.NoInlining)] get => true; }
    }
}
