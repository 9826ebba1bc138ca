using System.Collections.Generic;
using UnityEngine;

namespace TalneRex
{
    // A spot the player can teleport to once it is active. The state is kept by id, across scenes and saves.
    public class QuickTeleportSpot : MonoBehaviour
    {
        public static readonly Dictionary<string, bool> _activeSpots = new Dictionary<string, bool>();

        public string id;

        public bool IsActive => id != null && _activeSpots.TryGetValue(id, out bool active) && active;

        public static void SetActive(string inId, bool inActive)
        {
            _activeSpots[inId] = inActive;
        }
    }
}
