using System.Collections;
using System.Collections.Generic;
using TalneRex.Data;
using UnityEngine;

namespace TalneRex.Manager
{
    public class StaticDataManager : AbstractGameManager
    {
        public static StaticDataManager _instance;

        public const string FolderPath = "StaticData";

        /// <summary>
        /// Player static record
        /// </summary>
        [Tooltip("Player static record")]
        public SRPlayer srPlayer;

        public bool _initialized;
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
        
        public override System.Collections.IEnumerator Init()
        {
            yield return null;
        }
    }
}
