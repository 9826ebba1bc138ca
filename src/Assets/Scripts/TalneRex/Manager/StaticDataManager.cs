/*
 * Builds and holds the game's static data tables behind a singleton and looks up records in them
 * by ID. Init creates one instance of each table type and asks each to start loading. It then
 * waits until the shared AddressableCache has nothing loading before it sets the initialized flag,
 * so callers should check Initialized before reading records. GetItemData searches a fixed subset
 * of the tables through the static instance. CopyObjectLinear is a standalone reflection helper
 * that shares no state with the tables.
 */
using System.Collections;
using System.Collections.Generic;
using TalneRex.Data;
using UnityEngine;

namespace TalneRex.Manager
{
    public partial class StaticDataManager : AbstractGameManager
    {
        public static StaticDataManager _instance;

        public const string FolderPath = "StaticData";

        /// <summary>
        /// Player static record
        /// </summary>
        [Tooltip("Player static record")]
        public SRPlayer srPlayer;

        /// <summary>
        /// False from the start of Init until the addressable cache stops loading; read it through
        /// Initialized.
        /// </summary>
        public bool _initialized;
        /// <summary>
        /// Created and loaded in Init like the others, but it has no read-only property and
        /// GetItemData does not search it.
        /// </summary>
        public SDDifficulty _sdDifficulty;
        public SDActor _sdActor;
        public SDCharacter _sdCharacter;
        public SDItem _sdItem;
        public SDConsumable _sdConsumable;
        public SDGrapplingHook _sdGrappingHook;
        public SDMelee _sdMelee;
        public SDOutfit _sdOutfit;
        public SDProjectile _sdProjectile;
        public SDRange _sdRange;
        public SDChest _sdChest;
        public SDCraftMaterial _sdCraftMaterial;
        public SDBlueprint _sdBlueprint;
        public SDLocalization _sdLocalization;
        public SDQuest _sdQuest;
        
        public static StaticDataManager Instance => _instance;
        public static bool Available => _instance != null;

        public bool Initialized => _initialized;
        public SDActor SDActor => _sdActor;
        public SDCharacter SDCharacter => _sdCharacter;
        public SDItem SDItem => _sdItem;
        public SDConsumable SDConsumable => _sdConsumable;
        public SDGrapplingHook SDGrapplingHook => _sdGrappingHook;
        public SDMelee SDMelee => _sdMelee;
        public SDOutfit SDOutfit => _sdOutfit;
        public SDProjectile SDProjectile => _sdProjectile;
        public SDRange SDRange => _sdRange;
        public SDChest SDChest => _sdChest;
        public SDCraftMaterial SDCraftMaterial => _sdCraftMaterial;
        public SDBlueprint SDBlueprint => _sdBlueprint;
        public SDLocalization SDLocalization => _sdLocalization;
        public SDQuest SDQuest => _sdQuest;
        
        /// <summary>
        /// Create every static data table and load it; done once all loads have come back.
        /// </summary>
        public override System.Collections.IEnumerator Init()
        {
            _instance = this;
            _initialized = false;

            _sdDifficulty = ScriptableObject.CreateInstance<SDDifficulty>();
            _sdActor = ScriptableObject.CreateInstance<SDActor>();
            _sdCharacter = ScriptableObject.CreateInstance<SDCharacter>();
            _sdItem = ScriptableObject.CreateInstance<SDItem>();
            _sdConsumable = ScriptableObject.CreateInstance<SDConsumable>();
            _sdGrappingHook = ScriptableObject.CreateInstance<SDGrapplingHook>();
            _sdMelee = ScriptableObject.CreateInstance<SDMelee>();
            _sdOutfit = ScriptableObject.CreateInstance<SDOutfit>();
            _sdProjectile = ScriptableObject.CreateInstance<SDProjectile>();
            _sdRange = ScriptableObject.CreateInstance<SDRange>();
            _sdChest = ScriptableObject.CreateInstance<SDChest>();
            _sdCraftMaterial = ScriptableObject.CreateInstance<SDCraftMaterial>();
            _sdBlueprint = ScriptableObject.CreateInstance<SDBlueprint>();
            _sdLocalization = ScriptableObject.CreateInstance<SDLocalization>();
            _sdQuest = ScriptableObject.CreateInstance<SDQuest>();

            // Loads start in this array's order. A table created above but left out of this array
            // is never loaded.
            StaticData[] tables = { _sdDifficulty, _sdActor, _sdCharacter, _sdItem, _sdConsumable, _sdGrappingHook, _sdMelee, _sdOutfit,
                _sdProjectile, _sdRange, _sdChest, _sdCraftMaterial, _sdBlueprint, _sdLocalization, _sdQuest };

            foreach (StaticData table in tables)
            {
                // A false return only logs an error. The loop goes on, and Init still ends with
                // the flag set.
                if (!table.LoadStaticData())
                    Debug.LogError(table.GetType().Name + " could not start loading");
            }

            // Checks once per frame and waits on the cache as a whole, not on these tables alone,
            // so loads started elsewhere also delay the flag.
            while (AddressableCache.Instance.Loading)
                yield return null;

            _initialized = true;
        }

        /// <summary>
        /// Copy the public fields of one object onto another of the same type.
        /// </summary>
        public void CopyObjectLinear(object inFrom, object inTo)
        {
            // Requires the exact same runtime type, so a subclass and its base are rejected and
            // nothing is copied.
            if (inFrom == null || inTo == null || inFrom.GetType() != inTo.GetType())
                return;

            // Assigns public instance fields, inherited ones included, so reference-type fields
            // end up shared. Properties and non-public fields are left unchanged.
            foreach (System.Reflection.FieldInfo field in inFrom.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
                field.SetValue(inTo, field.GetValue(inFrom));
        }

        /// <summary>
        /// The active record with the given ID from the table that holds records of that type;
        /// a quest's record active or not, as a quest is given before its record is active (QuestMap.CanInteract).
        /// </summary>
        public static T GetItemData<T>(string inID) where T : StaticRecord
        {
            // Returns null before Init has set the instance, or for a null or empty ID.
            if (!Available || string.IsNullOrEmpty(inID))
                return null;

            StaticDataManager sdm = _instance;
            // The search runs quests first, then melee, range, consumable, outfit, projectile,
            // grappling hook, chest and craft material, with the general item table last. The
            // difficulty, actor, character, blueprint and localization tables are not searched.
            System.Func<string, StaticRecord>[] tables =
            {
                id => sdm.SDQuest.AllRecords.TryGetValue(id, out SRQuest quest) ? quest : null, sdm.SDMelee.GetRecord, sdm.SDRange.GetRecord, sdm.SDConsumable.GetRecord, sdm.SDOutfit.GetRecord,
                sdm.SDProjectile.GetRecord, sdm.SDGrapplingHook.GetRecord, sdm.SDChest.GetRecord, sdm.SDCraftMaterial.GetRecord, sdm.SDItem.GetRecord
            };

            foreach (var getRecord in tables)
            {
                // A missing ID gives null and a record of another type fails the type test, so the
                // loop moves on. The first match wins: with T as StaticRecord, an ID in both the
                // melee and item tables returns the melee record.
                if (getRecord(inID) is T record)
                    return record;
            }

            return null;
        }
    }
}
