/*
 * Defines the serializable records that make up a save file, all read through Unity's JsonUtility.
 * FileHeader holds five FilePosition entries for the player, boss, prefs, world and screenshot
 * parts, each a version, a byte offset and a byte length. NextPart chains these entries so each
 * part starts where the previous one ends. PairFloat, PairInt and PairBool are keyed values whose
 * setter notifies listeners only when the value changes, and whose listener field is not
 * serialized. PlayerSave and PrefsSave keep the version handed to Load in _convertVersion, while
 * BossSave, WorldSave and FileHeader ignore it.
 */
using System;
using UnityEngine;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
namespace TalneRex.Data
{
    /// <summary>
    /// Boss progress part of a save, covering each boss's alive, echo, walk-up event and
    /// defeat-time state, plus the last boss defeated and whether the game is finished.
    /// </summary>
    [Serializable]
    public class BossSave
    {
        public const int LatestVersion = 1;
        public int instanceID;
        // Not 0 when the record holds the bosses' progress (BossData.Save marks it); loading leaves the boss data as it is otherwise.
        public int BossFlag;
        // The game folder the record was saved under (BossData.Save writes it, Load checks it).
        public string gameName;
        public bool yetiAlive;
        public bool yetiEchoFinished;
        public bool yetiWalkupEvent01Finished;
        public bool yetiWalkupEvent02Finished;
        public bool yetiWalkupEvent03Finished;
        public float yetiDefeatedTime;
        public bool phoenixAlive;
        public bool phoenixEchoFinished;
        public float phoenixPlatform1Power;
        public float phoenixPlatform2Power;
        public bool phoenixWalkupEvent01Finished;
        public bool phoenixWalkupEvent02Finished;
        public bool phoenixWalkupEvent03Finished;
        public float phoenixDefeatedTime;
        public bool tutorialBossAlive;
        public bool tutorialBossEchoFinished;
        public float tutorialBossDefeatedTime;
        public bool boarBossAlive;
        public bool boarBossEchoFinished;
        public float boarBossDefeatedTime;
        public bool parasiteBossAlive;
        public bool parasiteBossEchoFinished;
        public float parasiteBossDefeatedTime;
        public bool serpentBossAlive;
        public bool serpentBossEchoFinished;
        public float serpentBossDefeatedTime;
        public bool castleBossAlive;
        public bool castleBossEchoFinished;
        public float castleBossDefeatedTime;
        public bool serpent02BossAlive;
        public bool serpent02BossEchoFinished;
        public float serpent02BossDefeatedTime;
        public string lastBossDefeated;
        public bool gameFinished;
        public int echoBossCount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BossSave Load(int inVersion, string inJson)
        {
            return JsonUtility.FromJson<BossSave>(inJson);
        }
    }
}

namespace TalneRex.Data
{
    /// <summary>
    /// A named float preference; JsonUtility writes key and value, and the listener list stays out
    /// of the file.
    /// </summary>
    [Serializable]
    public class PairFloat
    {
        public string key;
        [SerializeField]
        public float value;
        /// <summary>
        /// Marked NonSerialized, so pairs read from a save start with no listeners and must be
        /// subscribed again.
        /// </summary>
        [NonSerialized]
        private Action<float> _onValueChange;
        public float Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Inside the setter, value is the incoming number and this.value the stored field.
                // An equal value returns here without notifying: with 0.5 stored, assigning 0.5
                // does nothing, while assigning 0.7 stores 0.7 and passes it on. float.Equals
                // treats NaN as equal to NaN, so NaN over NaN is silent too.
                if(value.Equals(this.value))
                {
                    return;
                }
                // The field is written before listeners run, so a listener reading Value sees the
                // new number.
                this.value = value;
                if (Utility.AreEqual(null,_onValueChange))
                {
                    return;
                }
                _onValueChange(this.value);
            }
        }

        public event Action<float> onValueChange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // The add accessor ignores a handler that Utility.AreEqual matches with null,
                // assigns the first handler directly and combines later ones. Adding the same
                // handler twice makes it run twice per change.
                if (Utility.AreEqual(value, null))
                {
                    return;
                }
                if (Utility.AreEqual(null, _onValueChange))
                {
                    this._onValueChange = value;
                    return;
                }
                this._onValueChange += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Removal is skipped when the handler or the current list matches null; otherwise
                // one matching entry, the last one added, is removed per call.
                if (Utility.AreEqual(value, null))
                {
                    return;
                }
                if (Utility.AreEqual(null, _onValueChange))
                {
                    return;
                }
                this._onValueChange -= value;
            }
        }
    }
}

namespace TalneRex.Data
{
    /// <summary>
    /// Same shape as PairFloat for int values: unchanged assignments are silent and listeners are
    /// not serialized.
    /// </summary>
    [Serializable]
    public class PairInt
    {
        public string key;
        [SerializeField]
        public int value;
        [NonSerialized]
        private Action<int> _onValueChange;
        public int Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Int equality is exact: going from 3 to 3 fires nothing, while 3 to 4 passes 4 to
                // the listeners.
                if(value.Equals(this.value))
                {
                    return;
                }
                this.value = value;
                if (Utility.AreEqual(null, _onValueChange))
                {
                    return;
                }
                _onValueChange(this.value);
            }
        }

        public event Action<int> onValueChange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                if (Utility.AreEqual(value, null))
                {
                    return;
                }
                if (Utility.AreEqual(null, _onValueChange))
                {
                    this._onValueChange = value;
                    return;
                }
                this._onValueChange += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                if (Utility.AreEqual(value, null))
                {
                    return;
                }
                if (Utility.AreEqual(null, _onValueChange))
                {
                    return;
                }
                this._onValueChange -= value;
            }
        }
    }
}

namespace TalneRex.Data
{
    /// <summary>
    /// Same shape again for bool; only a flip from true to false or back reaches the listeners.
    /// </summary>
    [Serializable]
    public class PairBool
    {
        public string key;
        [SerializeField]
        public bool value;
        [NonSerialized]
        private Action<bool> _onValueChange;
        public bool Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if(value.Equals(this.value))
                {
                    return;
                }
                this.value = value;
                if (Utility.AreEqual(null, _onValueChange))
                {
                    return;
                }
                _onValueChange(this.value);
            }
        }

        public event Action<bool> onValueChange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                if (Utility.AreEqual(value, null))
                {
                    return;
                }
                if (Utility.AreEqual(null, _onValueChange))
                {
                    this._onValueChange = value;
                    return;
                }
                this._onValueChange += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                if (Utility.AreEqual(value, null))
                {
                    return;
                }
                if (Utility.AreEqual(null, _onValueChange))
                {
                    return;
                }
                this._onValueChange -= value;
            }
        }
    }
}

namespace TalneRex.Data
{
    /// <summary>
    /// Locates one part of a save file: the version it was written with, its byte offset and its
    /// byte length.
    /// </summary>
    [Serializable]
    public class FilePosition
    {
        /// <summary>
        /// A fresh FilePosition has version 0, so it reads as invalid until Set is called.
        /// </summary>
        public const int InvalidVersion = 0;
        public int version;
        public long index;
        public int count;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Set(int inVersion, long inIndex, int inCount)
        {
            version = inVersion;
            index = inIndex;
            count = inCount;
        }
    }
}

namespace TalneRex.Data
{
    /// <summary>
    /// Leads a save file, recording where each part sits, the game version string and the play
    /// time.
    /// </summary>
    [Serializable]
    public class FileHeader
    {
        public const int LatestVersion = 1;
        public const int ScreenshotVersion = 1;
        public string gameVersion;
        public float playTime;
        public FilePosition player;
        public FilePosition boss;
        public FilePosition prefas;
        public FilePosition world;
        public FilePosition screenShot;

        /// <summary>
        /// True when the player or world part was saved with an older version than the current one.
        /// For example, a player part at version 6 against PlayerSave.LatestVersion 7 gives true.
        /// The boss, prefs and screenshot versions are not checked.
        /// </summary>
        public bool VersionNeedRespawn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return
                    player.version < PlayerSave.LatestVersion ||
                    world.version < WorldSave.LatestVersion;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FileHeader Load(int inVersion, string inJson)
        {
            // inVersion is not used; the JSON fills a new header.
            return JsonUtility.FromJson<FileHeader>(inJson);
        }

        /// <summary>
        /// The place of a part written after the given one (or first): its version, start and length in bytes.
        /// </summary>
        public FilePosition NextPart(FilePosition inPrevious, int inVersion, string inJson)
        {
            FilePosition res = new FilePosition();
            // Offsets count from the first part: a previous part at 120 with 300 bytes puts this
            // one at 420. The length is the UTF-8 byte count, not the character count, so a
            // two-byte character such as é counts as 2.
            res.Set(inVersion, inPrevious == null ? 0 : inPrevious.index + inPrevious.count, System.Text.Encoding.UTF8.GetByteCount(inJson));
            return res;
        }

        public void WriteTo(System.IO.BinaryWriter inBW)
        {
            // BinaryWriter.Write(string) writes a length prefix followed by the UTF-8 text, which
            // is what BinaryReader.ReadString expects in FromInputStream.
            inBW.Write(JsonUtility.ToJson(this));
        }

        public void FromInputStream(System.IO.BinaryReader inBR)
        {
            // Overwrites this instance in place; fields missing from the JSON keep their current
            // values rather than being reset.
            JsonUtility.FromJsonOverwrite(inBR.ReadString(), this);
        }
    }
}

namespace TalneRex.Data
{
    /// <summary>
    /// Player part of a save: vitals, counters, event flags, inventory tabs, equipped items and the
    /// slot links between them.
    /// </summary>
    [Serializable]
    public class PlayerSave
    {
        /// <summary>
        /// Raising this makes VersionNeedRespawn true for every save whose player part has a lower
        /// version.
        /// </summary>
        public const int LatestVersion = 7;
        public const int InvalidIndex = -1;
        public int difficulty;
        public int locationType;
        public string locationName;
        public Vector3 position;
        public Quaternion rotation;
        public float health;
        public float maxHealth;
        public float stamina;
        public float maxStamina;
        public float exhaustion;
        public float hunger;
        public float cold;
        public int totemAmountForUpgrade;
        public float totemStaminaGainAmount;
        public float totemHealthGainAmount;
        public float godVision;
        public float staminaOneTimeAdd;
        public int undeadKillCount;
        public int cookCount;
        public int craftCount;
        public int animalKillCount;
        public int treeChopCount;
        public int mapCount;
        public int championKillCount;
        public int firesStarted;
        public int totemAmount;
        public int totemUsedAmount;
        public bool hasSailCloth;
        public bool hasRavenPet;
        public float ravenPetSpawnTime;
        public bool hasOverlord;
        public bool hasPumpkinPet;
        public bool canWhittleArrows;
        public bool firstPOIEvent;
        public bool firstCombatEvent;
        public bool firstMeleeEvent;
        public bool firstBowEvent;
        public bool firstGrapplingHookEvent;
        public bool firstAxeEvent;
        public bool firstTotemEvent;
        public int exitIndex;
        public ItemSave[] meleeTab;
        public ItemSave[] rangeTab;
        public ItemSave[] grapplingHookTab;
        public ItemSave[] consumableTab;
        public ItemSave[] outfitTab;
        public ItemSave[] projectileTab;
        public CraftMaterialSave[] craftMaterialInventory;
        public ItemSave[] inventoryTab;
        public ItemSave[] craftMaterialTab;
        public ItemSave[] mapTab;
        public ItemSave[] totemTab;
        public ItemSave[] extraLoad;
        public ItemSave sailCloth;
        public ItemSave bag;
        public ItemSave equippedMelee;
        public ItemSave equippedRange;
        public ItemSave equippedGrapplingHook;
        public string[] craftMaterialIDs;
        public int[] craftMaterialCounts;
        public string sdActor;
        public float staminaModifier;
        public int meleeSlots;
        public int rangeSlots;
        public int grapplingHookSlots;
        public int consumableSlots;
        public int outfitSlots;
        public int projectileSlots;
        public bool firstSailClothEvent;
        public int wood;
        public int food;
        public string[] breadcrumbs;
        public string[] upgradeReady;
        public string[] quests;
        public int linkedMeleeIndex;
        public int linkedRangeIndex;
        public int linkedGrapplingHookIndex;
        public int linkedProjectileSlot;
        public int equippedOutfitBodyIndex;
        public int equippedOutfitHandsIndex;
        public int equippedOutfitFeetIndex;
        public int equippedSailClothIndex;
        public int equippedBagIndex;
        public string[] nameGenerator;
        /// <summary>
        /// Public, so JsonUtility writes it as well, but Load replaces whatever the file held with
        /// the version it was given.
        /// </summary>
        public int _convertVersion;
        public int ConvertVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _convertVersion;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerSave Load(int inVersion, string inJson)
        {
            PlayerSave res = JsonUtility.FromJson<PlayerSave>(inJson);
            // Set only when JsonUtility returned an object.
            if (res != null)
                res._convertVersion = inVersion;
            return res;
        }
    }
}

namespace TalneRex.Data
{
    /// <summary>
    /// Preferences part of a save, filled by PrefsData.Save and read back by PrefsData.Load.
    /// </summary>
    [Serializable]
    public class PrefsSave
    {
        public const int LatestVersion = 3;
        public float musicLevel;
        public float sfxLevel;
        public PairFloat[] floatPrefs;
        public PairInt[] intPrefs;
        public PairBool[] boolPrefs;
        public OptionSave optionSetting;
        /// <summary>
        /// Handled as in PlayerSave: Load stamps the version it was given over any stored value.
        /// </summary>
        public int _convertVersion;
        public int ConvertVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _convertVersion;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PrefsSave Load(int inVersion, string inJson)
        {
            PrefsSave res = JsonUtility.FromJson<PrefsSave>(inJson);
            if (res != null)
                res._convertVersion = inVersion;
            return res;
        }
    }
}

namespace TalneRex.Data
{
    /// <summary>
    /// World part of a save; its LatestVersion feeds VersionNeedRespawn alongside the player
    /// version.
    /// </summary>
    [Serializable]
    public class WorldSave
    {
        public const int LatestVersion = 3;
        public string version;
        public bool loadedMusic;
        public bool loadedSFX;
        public PlayerExtraData playerExtraData;
        public uint spawnEventID;
        public float timeOfDay;
        public float respawnTimer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WorldSave Load(int inVersion, string inJson)
        {
            // inVersion is not used.
            return JsonUtility.FromJson<WorldSave>(inJson);
        }

        public SectorSave[] allSectors;
    }
}
