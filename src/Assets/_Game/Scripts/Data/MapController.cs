/*
 * One controller is made on first access and dropped on engine reset, so the next access starts
 * with no zones uncovered.
 */
using System.Collections.Generic;

namespace TalneRex.Data
{
    // The map's fog of war: which zones are still covered.
    public class MapController
    {
        public static MapController _instance;
        public static MapController Instance => _instance ?? (_instance = new MapController());

        static MapController()
        {
            UnityEngine.EngineLoop.AddReset(() => _instance = null);
        }

        public HashSet<string> _revealed = new HashSet<string>();

        public void EnableFoWMask(string inZone, bool inEnable)
        {
            // Enabling a zone's mask takes it out of _revealed; disabling it adds it, and adding
            // it twice keeps one entry.
            if (inEnable) _revealed.Remove(inZone);
            else _revealed.Add(inZone);
        }
    }
}
