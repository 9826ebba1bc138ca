/*
 * Describes a consumable item: its effects on health, cold, hunger and exhaustion, its stack size,
 * the blueprints it can feed and the ID that cooking it yields. Flags derived from these values
 * tell callers whether it can be consumed or cooked.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Data
{
    public class SRConsumable : SRItemWithPassive
    {
        public SubCategory subCategory = SubCategory.Food;
        public int rating;
        public float health;
        public float cold;
        public float hunger;
        public float exhaustion;
        public int stackCount;
        public SRBlueprint craftProjectileBlueprint;
        public SRBlueprint craftMeleeBlueprint;
        public SRBlueprint craftRangeBlueprint;
        public SRBlueprint craftGrapplingHookBlueprint;
        public string spawnFromCookID;
        public bool ableToStartFire;
        public bool ableToRest;

        public override int StackCount { [MethodImpl(MethodImplOptions.NoInlining)] get => stackCount; }
        /// <summary>
        /// A consumable counts only if at least one of the four effects is above zero. A record
        /// whose values are all zero or negative cannot be consumed.
        /// </summary>
        public bool AbleToConsume { [MethodImpl(MethodImplOptions.NoInlining)] get => health > 0.0f || hunger > 0.0f || cold > 0.0f || exhaustion > 0.0f; }
        public bool AbleToCook { [MethodImpl(MethodImplOptions.NoInlining)] get => !string.IsNullOrEmpty(spawnFromCookID); }

        // The consumable of the record's prefab.
        public Consumable item => Resources.Load<GameObject>(prefabPath).GetComponent<Consumable>();
    }
}
