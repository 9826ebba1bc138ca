/*
 * Keeps unlock state in process-wide singletons and static fields. GearDataManager stores one flag
 * per gear id and sets _changed only when a write adds an id or alters its flag; UpdateStatus
 * clears it, so callers write flags, read _changed, then call UpdateStatus. ObjectiveManager
 * overwrites its per-ID flags without tracking changes. The remaining static classes are plain
 * mutable fields with no logic.
 */
using System.Collections.Generic;

namespace TalneRex.Manager
{
    // Gear that owning a DLC or finishing a feat unlocks, by static ID.
    public static class Gear
    {
        public enum GearType { Wearable, Consumable, Outfit }

        public struct GearData
        {
            public string id;
            public GearType type;

            public GearData(string inID, GearType inType)
            {
                id = inID;
                type = inType;
            }
        }
    }

    public class GearDataManager
    {
        public static readonly GearDataManager Instance = new GearDataManager();

        /// <summary>
        /// Keyed by id alone, so two GearData with the same id and different types share one entry.
        /// </summary>
        public readonly Dictionary<string, bool> _unlocked = new Dictionary<string, bool>();
        public bool _changed;

        public void Unlocked(Gear.GearData inGear, bool inUnlocked)
        {
            bool was;
            // An id seen for the first time counts as a change even when set to false; calling
            // Unlocked(g, true) twice marks _changed only on the first call.
            if (!_unlocked.TryGetValue(inGear.id, out was) || was != inUnlocked)
                _changed = true;
            _unlocked[inGear.id] = inUnlocked;
        }

        public void UpdateStatus()
        {
            // Only clears the flag, so a change made after this call is seen again.
            _changed = false;
        }
    }

    public enum ID { PetRaven, PetRonin, UnlockedElitePouch, ObtainedGrapplingHook, BookExplainGreyWolf }

    public class ObjectiveManager
    {
        public static readonly ObjectiveManager Instance = new ObjectiveManager();

        public readonly Dictionary<ID, bool> _unlocked = new Dictionary<ID, bool>();

        public void Unlocked(ID inID, bool inUnlocked)
        {
            // Repeated or identical writes are not distinguished.
            _unlocked[inID] = inUnlocked;
        }
    }

    // The magic arrows and elite pouch a boss fight counts, and the player's state before it.
    public static class MagicArrowUse
    {
        /// <summary>
        /// Starts at -1 rather than the int default of 0.
        /// </summary>
        public static int HasUnlockedElitePouch = -1;
        public static float Player_HP_BeforeBossFight;
        public static float Player_Spirit_BeforeBossFight;
    }

    // The run's settings that the platform's feats look at.
    public static class StaticSettings
    {
        public const string UnboxingElitePouchBark = "UnboxingElitePouch";
        public static bool NormalGameMode = true;
        public static int DataPhase;
        public static bool UnlockedElitePouch;

        public static class Player
        {
            public static float HP;
            public static float Spirit;
            public static bool PouchPresence;
            public static int MagicArrowUse;
            public static int CurrentObjective;
        }
    }
}
