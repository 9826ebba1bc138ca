using System.Collections.Generic;

namespace TalneRex
{
    // A wearable the player can put on; some do not allow locking on to enemies.
    public class PlayerWearable
    {
        public string id;
        public bool ValidLockOn = true;
    }

    // The wearables known by id; the one in use is the one cached in the game save.
    public class PlayerWearableCache
    {
        public static PlayerWearableCache _instance;
        public static PlayerWearableCache Instance => _instance ?? (_instance = new PlayerWearableCache());

        public readonly Dictionary<string, PlayerWearable> _wearables = new Dictionary<string, PlayerWearable>();

        public void Add(PlayerWearable inWearable)
        {
            _wearables[inWearable.id] = inWearable;
        }

        public PlayerWearable Find(string inId)
        {
            return inId != null && _wearables.TryGetValue(inId, out PlayerWearable wearable) ? wearable : null;
        }

        public PlayerWearable GetPlayerWearableCache()
        {
            return Find(GameSave.Instance.PlayerEquipmentSettings.inCachedPlayerWearable);
        }
    }
}
