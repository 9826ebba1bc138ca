using TalneRex.Data;
using UnityEngine;

namespace TalneRex.Utility
{
    /// <summary>
    /// Where the player comes back on load: the last place the player stood at when saved (the last unlock position),
    /// and what kind of save was made last.
    /// </summary>
    public class LocationSystem
    {
        public enum SaveKind
        {
            None,
            Manual,
            QuickSave,
            Auto
        }

        public PlayerData _playerData;
        public SaveKind _lastSave;
        public bool _hasUnlockPosition;
        public LocationType _unlockLocationType;
        public string _unlockLocationName;
        public Vector3 _unlockPosition;
        public Quaternion _unlockRotation;

        public void LinkPlayerData(PlayerData inPlayerData)
        {
            _playerData = inPlayerData;
        }

        public void OnManualSave()
        {
            _lastSave = SaveKind.Manual;
        }

        public void OnManualSaveQuickSave()
        {
            _lastSave = SaveKind.QuickSave;
        }

        public void OnAutoSave()
        {
            _lastSave = SaveKind.Auto;
        }

        public void OnNewGame()
        {
            _lastSave = SaveKind.None;
            _hasUnlockPosition = false;
        }

        /// <summary>
        /// Keeps where the player stands as the last unlock position; not while the player is in an action that ends the player.
        /// </summary>
        public void SetPlayerTransform(PlayerData inPlayerData, PlayerData.SaveOption inOption)
        {
            if (inOption == PlayerData.SaveOption.SaveWithoutPlayerAction || inPlayerData.Actor == null)
                return;

            _unlockLocationType = inPlayerData.CurrentLocationType;
            _unlockLocationName = inPlayerData.CurrentLocationName;
            _unlockPosition = inPlayerData.Actor.Position;
            _unlockRotation = inPlayerData.Actor.Rotation;
            _hasUnlockPosition = true;
        }

        /// <summary>
        /// Puts the player's save location back to the last unlock position.
        /// </summary>
        public static void SetToLastUnlockPosition(PlayerData inPlayerData)
        {
            LocationSystem locationSystem = inPlayerData.LocationSystem;
            if (!locationSystem._hasUnlockPosition)
                return;

            inPlayerData._saveLocationType = locationSystem._unlockLocationType;
            inPlayerData._saveLocationName = locationSystem._unlockLocationName;
            inPlayerData._savePosition = locationSystem._unlockPosition;
            inPlayerData._saveRotation = locationSystem._unlockRotation;
        }
    }
}
