using UnityEngine;

namespace TalneRex
{
    // The running game's saved state that InGameMode reads: the cached wearable, the player's ability flags and location.
    public class GameSave
    {
        public class EquipmentSettings
        {
            public string inCachedPlayerWearable;
        }

        public class AbilityState
        {
            public bool runningMode;
            public bool modded;
        }

        public static GameSave _instance;
        public static GameSave Instance => _instance ?? (_instance = new GameSave());

        public EquipmentSettings _playerEquipmentSettings = new EquipmentSettings();
        public AbilityState cachedPlayerAbilityState = new AbilityState();
        public Vector3 location;

        public EquipmentSettings PlayerEquipmentSettings => _playerEquipmentSettings;

        // The saved location becomes the player's current position.
        public void UpdateLocation()
        {
            Player player = Object.FindObjectOfType<Player>();
            if (player != null)
                location = player.transform.position;
        }
    }
}
