using System;
using System.Collections;
using TalneRex.Data;

namespace TalneRex.Manager
{
    // Which loads go first.
    public enum AsyncLoadType
    {
        Primary
    }

    // The static data table of each static data type, for the objects that are spawned with one.
    public partial class StaticDataManager
    {
        public StaticData LoadImmediately(StaticDataType inType)
        {
            switch (inType)
            {
                case StaticDataType.Actor: return _sdActor;
                case StaticDataType.Character: return _sdCharacter;
                case StaticDataType.Consumable: return _sdConsumable;
                case StaticDataType.CraftMaterial: return _sdCraftMaterial;
                case StaticDataType.GrapplingHook: return _sdGrappingHook;
                case StaticDataType.Melee: return _sdMelee;
                case StaticDataType.Range: return _sdRange;
                case StaticDataType.Projectile: return _sdProjectile;
                case StaticDataType.Outfit: return _sdOutfit;
                case StaticDataType.Chest: return _sdChest;
                default: return null;
            }
        }

        // Hands the table on once the tables have loaded.
        public void LoadAsync(StaticDataType inType, AsyncLoadType inLoadType, Action<StaticData> inLoaded)
        {
            StartCoroutine(WaitForTables(inType, inLoaded));
        }

        public IEnumerator WaitForTables(StaticDataType inType, Action<StaticData> inLoaded)
        {
            while (!_initialized)
                yield return null;
            inLoaded(LoadImmediately(inType));
        }
    }
}
