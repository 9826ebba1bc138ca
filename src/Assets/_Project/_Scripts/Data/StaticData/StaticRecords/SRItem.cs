/*
 * Base record for every item kind, holding spawn, durability, repair and dismantle, prefab, icon
 * and fire settings. Its virtual flags supply the defaults that item kinds override: not
 * equippable, droppable, not upgradable and a stack of one.
 */
using TalneRex.Manager;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Data
{
    public class SRItem : StaticRecord
    {
        [Tooltip("The number that ID ranges of item kinds (arrows, wood, food) are matched against")]
        public int dataID;
        public float spawnHeightOffset;
        public float durabilityMin;
        public float durabilityMax;
        public SRBlueprint repairBlueprint;
        public SRBlueprint dismantleBlueprint;
        public string damagedID;
        public string progressionType;
        public string prefabPath;
        public AddressableCount<Sprite> icon;
        public float onFireWarmIntensity;
        [Tooltip("The fire goes on after the item is burnt down")]
        public bool fireContinuesAfterDestroy;
        public float notificationHeight;

        /// <summary>
        /// Callers read these flags rather than checking the type, so a subclass can change a rule.
        /// For example, SROutfit bases AbleToDrop on its own field.
        /// </summary>
        public virtual bool AbleToEquip     { [MethodImpl(MethodImplOptions.NoInlining)] get => false; }
        public virtual bool AbleToDrop      { [MethodImpl(MethodImplOptions.NoInlining)] get => true; }
        public virtual bool AbleToUpgrade   { [MethodImpl(MethodImplOptions.NoInlining)] get => false; }
        public virtual int StackCount       { [MethodImpl(MethodImplOptions.NoInlining)] get => 1; }
    }
}
