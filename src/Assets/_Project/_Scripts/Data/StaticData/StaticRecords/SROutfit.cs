/*
 * An outfit item record whose flags come from its own data. It is equippable when it has a slot,
 * droppable according to ableToDrop, and upgradable when an upgrade blueprint is set.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Data
{
    public class SROutfit : SRItemWithPassive
    {
        public int rating;
        public EquipLocationType slot;
        public int tier;
        public SRBlueprint upgradeBlueprint;
        public bool ableToDrop;
        [Tooltip("The parts of the body the outfit covers, as BodyMask bits")]
        public int bodyMask;

        /// <summary>
        /// A slot of None marks an outfit that cannot be worn.
        /// </summary>
        public override bool AbleToEquip    { [MethodImpl(MethodImplOptions.NoInlining)] get => slot != EquipLocationType.None; }
        public override bool AbleToDrop     { [MethodImpl(MethodImplOptions.NoInlining)] get => ableToDrop; }
        public override bool AbleToUpgrade  { [MethodImpl(MethodImplOptions.NoInlining)] get => upgradeBlueprint != null; }
    }
}
