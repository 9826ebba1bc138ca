/*
 * Holds the player's runtime state: stamina and survival meters, counters, tutorial flags,
 * equipped and linked gear, inventory tabs and craft materials. It also converts that state to and
 * from a PlayerSave. The constructor runs ResetValue, which builds the empty tab lists that Load,
 * NewGame and AddToInventory then index without null checks. NewGame or Load fills the state,
 * InstantiateGameObject creates the Player actor from the prefab, and AddOrDropExtraLoad then
 * places items that are still pending. Equip and Unequip go through Actor.View.TryAction, so they
 * need a spawned actor. AddToInventory and RemoveFromInventory keep the linked weapons and the
 * linked projectile slot in step with the tabs, and they raise onInventoryChange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalneRex.Data
{
    /// <summary>
    /// Stores data and functional skeletons related to an <see cref="Actor"/> object's runtime logic.
    /// </summary>
    public partial class PlayerData : CharacterData
    {
        // The player's settings saved in that file of the save folder; new settings when there is none yet.
        public static PlayerData LoadFromFile(string inFileName)
        {
            // The file name is resolved against Unity's persistent data folder, so callers pass a
            // bare name, not a full path.
            string path = System.IO.Path.Combine(Application.persistentDataPath, inFileName);
            // When the file is missing, the returned instance comes from the constructor and has
            // already run ResetValue. JsonUtility fills only fields it can serialize. Dictionaries
            // and delegates such as _craftMaterialTab and the events are not part of its JSON.
            return System.IO.File.Exists(path) ? JsonUtility.FromJson<PlayerData>(System.IO.File.ReadAllText(path)) : new PlayerData();
        }

        #region EDITOR VARIABLES
        #endregion

        #region PROPERTIES
        /// <summary>
        /// These flags are plain pass-throughs. Unlike the stamina setters, setting them raises no
        /// event. Save and Load copy them as they are.
        /// </summary>
        public bool HasRavenPet { get { return _hasRavenPet; } set { _hasRavenPet = value; } }
        public bool HasOverlord { get { return _hasOverlord; } set { _hasOverlord = value; } }
        // Pumpkin pet
        public bool HasPumpkinPet { get { return _hasPumpkinPet; } set { _hasPumpkinPet = value; } }
        /// <summary>
        /// Actor has no setter. ResetRecord, ResetActor, Load and InstantiateGameObject assign
        /// _actor, and ResetValue sets it back to null.
        /// </summary>
        public Player Actor { get { return _actor; } }
        /// <summary>
        /// Stays Difficulty.Undefined after ResetValue until NewGame or Load writes it.
        /// </summary>
        public Difficulty Difficulty { get { return _difficulty; } }
        /// <summary>
        /// The Save* members are the checkpoint read by Load or set by NewGame. Save decides
        /// whether to write these or the current location and the live actor pose.
        /// </summary>
        public LocationType SaveLocationType { get { return _saveLocationType; } }
        public string SaveLocationName { get { return _saveLocationName; } }
        public Vector3 SavePosition { get { return _savePosition; } }
        public Quaternion SaveRotation { get { return _saveRotation; } }
        /// <summary>
        /// NewGame sets the current location equal to the save location. Load derives it from the
        /// saved location type, so after a load the two can differ.
        /// </summary>
        public LocationType CurrentLocationType { get { return _currentLocationType; } set { _currentLocationType = value; } }
        public string CurrentLocationName { get { return _currentLocationName; } set { _currentLocationName = value; } }
        /// <summary>
        /// Load keeps the saved exit index only when the current location resolves to
        /// NornHomeLocationData. Otherwise it becomes 0.
        /// </summary>
        public int CurrentNornExitIndex { get { return _currentNornExitIndex; } set { _currentNornExitIndex = value; } }
        /// <summary>
        /// This is a cached sum that only the MaxStamina and StaminaOneTimeAdd setters recompute.
        /// Writing _maxStamina or _staminaOneTimeAdd directly leaves it unchanged.
        /// </summary>
        public float CombinedMaxStamina { get { return _combinedMaxStamina; } }
        /// <summary>
        /// Setting the base maximum also recomputes the combined maximum, refills current stamina
        /// and notifies listeners.
        /// </summary>
        public float MaxStamina
        {
            get
            {
                return _maxStamina;
            }
            set
            {
                _maxStamina = value;
                // The combined maximum is the base plus the one-time add, capped at
                // MaxUpgradedStamina. Example: base 100 and add 50 give 150. Base 180 and add 50
                // give 230, capped to 200.
                _combinedMaxStamina = _maxStamina + _staminaOneTimeAdd;

                if (_combinedMaxStamina > MaxUpgradedStamina)
                    _combinedMaxStamina = MaxUpgradedStamina;

                // Current stamina is refilled to the new combined maximum on every set, so
                // changing the maximum also restores the player's stamina.
                _stamina = _combinedMaxStamina;
                // Listeners get the modifier, the current value, the base maximum (not the
                // combined one) and the one-time add, in that order.
                onStaminaChange?.Invoke(StaminaModifier, Stamina, MaxStamina, StaminaOneTimeAdd);
            }
        }
        public float StaminaOneTimeAdd
        {
            get
            {
                return _staminaOneTimeAdd;
            }
            set
            {
                // A value above MaxStaminaOneTimeAdd (100) is replaced by the room left under
                // MaxUpgradedStamina. Example: MaxStamina 100 and value 150 store 200 - 100 = 100.
                // Values of 100 or less are stored as given, negatives included.
                _staminaOneTimeAdd = value > MaxStaminaOneTimeAdd ? MaxUpgradedStamina - MaxStamina : value;
                _combinedMaxStamina = MaxStamina + _staminaOneTimeAdd;

                // The same 200 cap as the MaxStamina setter. Example: MaxStamina 150 and add 80
                // give 230, stored as 200.
                if (_combinedMaxStamina > MaxUpgradedStamina)
                    _combinedMaxStamina = MaxUpgradedStamina;

                // Setting the one-time add refills stamina too. Load and Destroy both set it, so
                // either one leaves stamina at the combined maximum.
                _stamina = _combinedMaxStamina;
                
                onStaminaChange?.Invoke(StaminaModifier, Stamina, MaxStamina, StaminaOneTimeAdd);
            }
        }
        /// <summary>
        /// The modifier is only stored and announced. It does not take part in the combined maximum
        /// computed above.
        /// </summary>
        public float StaminaModifier { get { return _staminaModifier; } set { _staminaModifier = value; onStaminaChange?.Invoke(StaminaModifier, Stamina, MaxStamina, StaminaOneTimeAdd); } }
        /// <summary>
        /// The setter has no clamp: values above the combined maximum or below zero are stored as
        /// given. Every assignment fires onStaminaChange, so a per-frame drain fires the event
        /// every frame.
        /// </summary>
        public float Stamina { get { return _stamina; } set { _stamina = value; onStaminaChange?.Invoke(StaminaModifier, Stamina, MaxStamina, StaminaOneTimeAdd); } }
        /// <summary>
        /// The three totem values are plain pass-throughs. ResetValue zeroes them, and Save and
        /// Load copy them.
        /// </summary>
        public float TotemStaminaGainAmount { get { return _totemStaminaGainAmount; } set { _totemStaminaGainAmount = value; } }
        public float TotemHealthGainAmount { get { return _totemHealthGainAmount; } set { _totemHealthGainAmount = value; } }
        public int TotemAmountForUpgrade { get { return _totemAmountForUpgrade; } set { _totemAmountForUpgrade = value; } }
        /// <summary>
        /// The limit is read from _sdRecord on each access. The Exhaustion setter therefore needs a
        /// record from ResetRecord, Load or NewGame, or it dereferences null.
        /// </summary>
        public float MaxExhaustion { get { return _sdRecord.exhaustionMax; } }
        public float Exhaustion
        {
            get { return _exhaustion; }
            set
            {
                // Only the upper bound is enforced. Example: a maximum of 100 turns 130 into 100,
                // while a negative value is kept.
                _exhaustion = value;
                float max = MaxExhaustion;
                if (_exhaustion > max) _exhaustion = max;
            }
        }
        /// <summary>
        /// Comes from the record like MaxExhaustion, so the Hunger setter needs _sdRecord set as
        /// well.
        /// </summary>
        public float MaxHunger { get { return _sdRecord.hungerMax; } }
        public float Hunger
        {
            get { return _hunger; }
            set
            {
                // Same upper-only clamp as Exhaustion, read from the record's hungerMax at the
                // moment of the set.
                _hunger = value;
                float max = MaxHunger;
                if (_hunger > max) _hunger = max;
            }
        }
        /// <summary>
        /// Comes from the record, so the Cold setter needs _sdRecord set as well.
        /// </summary>
        public float MaxCold { get { return _sdRecord.coldMax; } }
        public float Cold
        {
            get { return _cold; }
            set
            {
                // Same upper-only clamp as the other meters. A later change to the record's
                // coldMax does not re-clamp the stored value.
                _cold = value;
                float max = MaxCold;
                if (_cold > max) _cold = max;
            }
        }
        /// <summary>
        /// The setter does not compare against MaxGodVision, so any value is stored. Save and Load
        /// copy it.
        /// </summary>
        public float GodVision { get { return _godVision; } set { _godVision = value; } }
        /// <summary>
        /// These counters are plain integers that ResetValue zeroes. Save writes each of them apart
        /// from TotemUsedAmount.
        /// </summary>
        public int UndeadKillCount { get { return _undeadKillCount; } set { _undeadKillCount = value; } }
        public int CookCount { get { return _cookCount; } set { _cookCount = value; } }
        public int CraftCount { get { return _craftCount; } set { _craftCount = value; } }
        public int AnimalKillCount { get { return _animalKillCount; } set { _animalKillCount = value; } }
        public int TreeChopCount { get { return _treeChopCount; } set { _treeChopCount = value; } }
        public int MapCount { get { return _mapCount; } set { _mapCount = value; } }
        public int ChampionKillCount { get { return _championKillCount; } set { _championKillCount = value; } }
        public int FiresStarted { get { return _firesStarted; } set { _firesStarted = value; } }
        public int TotemAmount { get { return _totemAmount; } set { _totemAmount = value; } }
        /// <summary>
        /// Load puts the saved used amount into TotemData.staticTotemUsedAmount, not into this
        /// field, and ResetValue copies this field's 0 into that static.
        /// </summary>
        public int TotemUsedAmount { get { return _totemUsedAmount; } set { _totemUsedAmount = value; } }
        /// <summary>
        /// The slot counts are read-only here except ConsumableSlots. ResetValue and NewGame set
        /// them before building the tab lists, whose initial capacities come from them.
        /// </summary>
        public int MeleeSlots { get { return _meleeSlots; } }
        public int RangeSlots { get { return _rangeSlots; } }
        public int GrappingHookSlots { get { return _grapplingHookSlots; } }
        public int ConsumableSlots { get { return _consumableSlots; } set { _consumableSlots = value; } }
        public int OutfitSlots { get { return _outfitSlots; } }
        public int ProjectileSlots { get { return _projectileSlots; } }
        /// <summary>
        /// The value is derived from whether a sail cloth is equipped, so assigning to it has no
        /// effect.
        /// </summary>
        public bool HasSailCloth { get { return _equippedSailCloth != null; } set { } }
        public bool CanWhittleArrows { get { return _canWhittleArrows; } set { _canWhittleArrows = value; } }
        /// <summary>
        /// The first-event flags start false after ResetValue and are written and read by Save and
        /// Load one by one.
        /// </summary>
        public bool FirstPOIEvent { get { return _firstPOIEvent; } set { _firstPOIEvent = value; } }
        public bool FirstCombatEvent { get { return _firstCombatEvent; } set { _firstCombatEvent = value; } }
        public bool FirstMeleeEvent { get { return _firstMeleeEvent; } set { _firstMeleeEvent = value; } }
        public bool FirstBowEvent { get { return _firstBowEvent; } set { _firstBowEvent = value; } }
        public bool FirstGrapplingHookEvent { get { return _firstGrapplingHookEvent; } set { _firstGrapplingHookEvent = value; } }
        public bool FirstSailClothEvent { get { return _firstSailClothEvent; } set { _firstSailClothEvent = value; } }
        public bool FirstAxeEvent { get { return _firstAxeEvent; } set { _firstAxeEvent = value; } }
        public bool FirstTotemEvent { get { return _firstTotemEvent; } set { _firstTotemEvent = value; } }
        /// <summary>
        /// Returns the live list. Load replaces the list instance, so a reference kept from before
        /// a Load no longer reflects the player.
        /// </summary>
        public List<string> Breadcrumbs { get { return _breadcrumbs; } }
        public List<string> UpgradeReady { get { return _upgradeReady; } }
        /// <summary>
        /// The equipped items are read-only here. Save and Load cover sail cloth, bag, melee, range
        /// and grappling hook. Body, hands and feet are not in the save data.
        /// </summary>
        public MeleeData EquippedMelee { get { return _equippedMelee; } }
        public RangeData EquippedRange { get { return _equippedRange; } }
        public GrapplingHookData EquippedGrapplingHook { get { return _equippedGrapplingHook; } }
        public OutfitData EquippedOutfitBody { get { return _equippedOutfitBody; } }
        public OutfitData EquippedOutfitHands { get { return _equippedOutfitHands; } }
        public OutfitData EquippedOutfitFeet { get { return _equippedOutfitFeet; } }
        public OutfitData EquippedSailCloth { get { return _equippedSailCloth; } }
        public OutfitData EquippedBag { get { return _equippedBag; } }
        /// <summary>
        /// The linked weapon per tab is the one IsLinked protects: when a stack of it runs out in
        /// AddToInventory it is kept with count 1 instead of being destroyed.
        /// </summary>
        public MeleeData LinkedMelee { get { return _linkedMelee; } set { _linkedMelee = value; } }
        public RangeData LinkedRange { get { return _linkedRange; } set { _linkedRange = value; } }
        /// <summary>
        /// Equip writes this after a successful melee or range equip: Melee when a melee is
        /// equipped and no range is, otherwise Range.
        /// </summary>
        public EquipLocationType PreviousAimableWeapon { get { return _previousAimableWeapon; } }
        /// <summary>
        /// The slot is held by reference into the Resource tab. Save turns it into that tab's
        /// index, and Load turns the index back into a slot.
        /// </summary>
        public InventorySlot LinkedProjectileSlot { get { return _linkedProjectileSlot; } set { _linkedProjectileSlot = value; } }
        public GrapplingHookData LinkedGrapplingHook { get { return _linkedGrapplingHook; } set { _linkedGrapplingHook = value; } }
        public int ArrowCount
        {
            get
            {
                // Adds up quantity through FindQuantity over Resource-tab slots whose object data
                // falls in either of the two given ID ranges.
                return _inventory[(int)InventoryTabType.Resource].FindQuantity(x => x.ObjectData.InRange(350, 364) || x.ObjectData.InRange(1914, 1955));
            }
        }
        public int WoodCount
        {
            get
            {
                // The same FindQuantity pattern over the Resource tab with one range. Save stores
                // the result as a snapshot in saveData.wood.
                return _inventory[(int)InventoryTabType.Resource].FindQuantity(x => x.ObjectData.InRange(365, 396));
            }
        }
        public int FoodCount
        {
            get
            {
                // Counts over the Consumable tab, not the Resource tab. Save stores the result in
                // saveData.food.
                return _inventory[(int)InventoryTabType.Consumable].FindQuantity(x => x.ObjectData.InRange(50, 99));
            }
        }
        /// <summary>
        /// Keys are material ID strings and values are counts. SetCraftMaterialCount only changes
        /// keys that are already present.
        /// </summary>
        public Dictionary<string, int> CraftMaterialTab { get { return _craftMaterialTab; } }
        /// <summary>
        /// Set only through SetPlayTime. Save does not write it into PlayerSave.
        /// </summary>
        public float CountUpPlayTime { get { return _countUpPlayTime; } }
        #endregion

        #region PUBLIC FIELDS
        /// <summary>
        /// Arguments are the modifier, current stamina, base maximum and one-time add, as passed by
        /// every stamina setter.
        /// </summary>
        public event Action<float, float, float, float> onStaminaChange;
        /// <summary>
        /// Raised through CallOnInventoryChange with the tab that changed, after AddToInventory or
        /// RemoveFromInventory updates a list.
        /// </summary>
        public event Action<PlayerData, InventoryTabType> onInventoryChange;
        public event Action<PlayerData, ItemData, EquipLocationType, bool> onEquip;
        public event Action<PlayerData, ItemData, EquipLocationType, bool> onUnequip;
        /// <summary>
        /// Starts at 1.5 and round-trips through Save and Load as ravenPetSpawnTime.
        /// </summary>
        public float loadRavenPetSpawnTime = 1.5f;
        public float _countUpPlayTime;
        public bool _hasRavenPet;
        public bool _hasOverlord;
        // Pumpkin pet
        public bool _hasPumpkinPet;
        /// <summary>
        /// Static record for the player. It supplies the meter limits and hasAttackLimiter. Save
        /// stores it as a JSON string, Load parses it back, and Clear sets it to null.
        /// </summary>
        public SRPlayer _sdRecord;
        public Player _actor;
        public Difficulty _difficulty;
        public LocationType _saveLocationType;
        public string _saveLocationName;
        public Vector3 _savePosition;
        public Quaternion _saveRotation;
        public LocationType _currentLocationType;
        public string _currentLocationName;
        public int _currentNornExitIndex;
        /// <summary>
        /// Cached combined maximum maintained by the stamina setters. ResetValue does not touch it.
        /// </summary>
        public float _combinedMaxStamina;
        /// <summary>
        /// Upper bound on the combined stamina maximum, applied in both the MaxStamina and
        /// StaminaOneTimeAdd setters.
        /// </summary>
        public const float MaxUpgradedStamina = 200f;
        public const float MaxUpgradedHealth = 200f;
        public float _maxStamina; // added gets reset on destroy
        /// <summary>
        /// Upper bound on what the StaminaOneTimeAdd setter stores as given. Larger values are
        /// replaced by MaxUpgradedStamina - MaxStamina.
        /// </summary>
        public const float MaxStaminaOneTimeAdd = 100f; // difference between start stam and max, equal to one more upgrade
        public float _staminaOneTimeAdd; // added gets reset on destroy
        public float _staminaModifier; // added gets reset on destroy
        public float _stamina;
        public float _totemStaminaGainAmount;
        public float _totemHealthGainAmount;
        public int _totemAmountForUpgrade;
        public float _exhaustion;
        public float _hunger;
        public float _cold;
        public const float MaxGodVision = 100f;
        public float _godVision;
        public int _undeadKillCount;
        public int _cookCount;
        public int _craftCount;
        public int _animalKillCount;
        public int _treeChopCount;
        public int _mapCount;
        public int _championKillCount;
        public int _firesStarted;
        public int _totemAmount;
        public int _totemUsedAmount;
        public int _meleeSlots;
        public int _rangeSlots;
        public int _grapplingHookSlots;
        public int _consumableSlots;
        public int _outfitSlots;
        public int _projectileSlots;
        public bool _canWhittleArrows;
        public bool _firstPOIEvent;
        public bool _firstCombatEvent;
        public bool _firstMeleeEvent;
        public bool _firstBowEvent;
        public bool _firstGrapplingHookEvent;
        public bool _firstSailClothEvent;
        public bool _firstAxeEvent;
        public bool _firstTotemEvent;
        /// <summary>
        /// These lists are created at declaration because field initializers run before the
        /// constructor body, so the constructor's ResetValue can Clear them.
        /// </summary>
        public List<string> _breadcrumbs = new List<string>();
        public List<string> _upgradeReady = new List<string>();
        public List<string> _quests = new List<string>();
        /// <summary>
        /// Marks no linked projectile slot in the save data, and is the not-found result of
        /// FindIndex. It matches List.IndexOf's -1.
        /// </summary>
        public const int InvalidIndex = -1;
        /// <summary>
        /// Starting outfit slot count. IsSlotAvaliable compares _outfitSlots against 12, 24 and 48,
        /// so this start value passes every threshold.
        /// </summary>
        public const int OutfitInitSlots = 48;
        public const int ConsumableSlotsWithoutBag = 8;
        /// <summary>
        /// Save turns a checkpoint in the Wilds with this name into a Norn home save with no
        /// position.
        /// </summary>
        public const string DefaultSaveOutsideName = "Start";
        public const string TempleSaveOutsideName = "TempleSpawn";

        /// <summary>
        /// These items are owned here. ResetValue and Load pause each one and call PrepareDestroy
        /// before dropping or replacing the reference.
        /// </summary>
        public MeleeData _equippedMelee;
        public RangeData _equippedRange;
        public GrapplingHookData _equippedGrapplingHook;
        public OutfitData _equippedOutfitBody;
        public OutfitData _equippedOutfitHands;
        public OutfitData _equippedOutfitFeet;
        public OutfitData _equippedSailCloth;
        public OutfitData _equippedBag;

        /// <summary>
        /// Outfit items waiting to be placed. AddOrDropExtraLoad moves each into its fixed outfit
        /// slot or into _extraLoad, then sets the field to null.
        /// </summary>
        public ItemData _equipBodyAfterSpawn;
        public ItemData _equipHandsAfterSpawn;
        public ItemData _equipFeetAfterSpawn;
        public ItemData _equipBagAfterSpawn;
        public ItemData _equipSailClothAfterSpawn;

        /// <summary>
        /// Links select the weapon used per tab. RemoveFromInventory clears a link when its item
        /// leaves, and AddToInventory sets one when it is empty or forced.
        /// </summary>
        public MeleeData _linkedMelee;
        public RangeData _linkedRange;
        public EquipLocationType _previousAimableWeapon;
        public InventorySlot _linkedProjectileSlot;
        public GrapplingHookData _linkedGrapplingHook;
        public Dictionary<string, int> _craftMaterialTab;
        /// <summary>
        /// Indexed by (int)InventoryTabType, so the order of lists built in ResetValue and NewGame
        /// must follow the enum's integer values. Each list's Capacity serves as its slot limit in
        /// IsSlotAvaliable.
        /// </summary>
        public List<InventorySlot>[] _inventory; // Changed from array to list to facilitate
                                                 // new item addition without new game
        public List<InventorySlot> _projectileTab;

        /// <summary>
        /// Items that could not be placed. AddOrDropExtraLoad sets handled entries to null rather
        /// than removing them, so the list can hold nulls.
        /// </summary>
        public List<ItemData> _extraLoad;
        #endregion

        #region PUBLIC METHODS
        // A new player data starts empty: no location, default slots, empty inventory tabs.
        public PlayerData()
        {
            // Building every list here lets Load, NewGame and AddToInventory index tabs and Clear
            // collections without null checks.
            ResetValue();
        }

        /// <summary>
        /// The cast throws if the record is not an SRPlayer. A new Player is created around this
        /// data each time, replacing any earlier actor reference.
        /// </summary>
        public override void ResetRecord(SRActor inRecord)
        {
            _sdRecord = (SRPlayer)inRecord;
            _actor = new Player(this);
        }

        /// <summary>
        /// The as-cast yields null for a non-Player actor, which clears _actor rather than
        /// throwing.
        /// </summary>
        public override void ResetActor(Actor inActor)
        {
            _actor = inActor as Player;
        }
        /// <summary>
        /// Builds a PlayerSave. The SaveOption decides which location and pose are written.
        /// Everything else is copied field by field, and the tabs go through SaveTab.
        /// </summary>
        public PlayerSave Save(SaveOption inOption)
        {
            PlayerSave saveData = new PlayerSave();
            saveData.sdActor = JsonUtility.ToJson(_sdRecord);
            // Feedback writes the Feedback location type, UseCurrentLocation writes the current
            // type, and every other option writes the checkpoint type.
            saveData.locationType = (int)(inOption == SaveOption.Feedback ? LocationType.Feedback : (inOption == SaveOption.UseCurrentLocation ? _currentLocationType : _saveLocationType));
            saveData.locationName = inOption == SaveOption.Feedback ? TalneRexConstants.FeedbackSceneName : (inOption == SaveOption.UseCurrentLocation ? _currentLocationName : _saveLocationName);
            // Set to false for saves whose position should not be written. Those saves keep
            // PlayerSave's default position and rotation.
            bool posValid = true;

            // Example: option UseCurrentPosition with checkpoint Wilds/"Start" takes the second
            // branch and saves Norn home without a pose. The same checkpoint with
            // UseCurrentLocation skips that branch and saves the current location.
            if (inOption == SaveOption.Feedback)
                posValid = false;
            else if (inOption != SaveOption.UseCurrentLocation && _saveLocationType == LocationType.Wilds && _saveLocationName == DefaultSaveOutsideName)
            {
                // If the last realm is the wilds and the save location is the beginning, we want the last location to be the norn home.
                saveData.locationType = (int)LocationType.Special;
                // The name is overridden together with the type, so Load later resolves a Special
                // location with the Norn home scene name.
                saveData.locationName = TalneRexConstants.NornHomeSceneName;
                posValid = false;
            }
            else if (_actor != null && (inOption == SaveOption.UseCurrentPosition ||
                posValid && inOption != SaveOption.SaveWithoutPlayerAction && _saveLocationType == _currentLocationType && _saveLocationName == _currentLocationName))
            {
                // The live actor pose is used when an actor exists and either UseCurrentPosition
                // is given, or the option is not SaveWithoutPlayerAction and the checkpoint
                // location equals the current one.
                saveData.position = _actor.Position;
                saveData.rotation = _actor.Rotation;
            }
            else
            {
                // Otherwise the stored checkpoint pose is written, including when no actor exists.
                saveData.position = _savePosition;
                saveData.rotation = _saveRotation;
            }

            saveData.difficulty = (int)_difficulty;
            saveData.undeadKillCount = _undeadKillCount;
            saveData.cookCount = _cookCount;
            saveData.craftCount = _craftCount;
            saveData.animalKillCount = _animalKillCount;
            saveData.treeChopCount = _treeChopCount;
            saveData.mapCount = _mapCount;
            saveData.championKillCount = _championKillCount;
            saveData.firesStarted = _firesStarted;
            saveData.totemAmount = _totemAmount;
            // The wood and food totals are snapshots computed from the tab contents at save time,
            // not stored fields.
            saveData.wood = WoodCount;
            saveData.food = FoodCount;

            // Only equipped items are written. A missing entry stays null, and Load treats null as
            // nothing equipped in that slot.
            if (_equippedSailCloth != null) saveData.sailCloth = _equippedSailCloth.Save();
            if (_equippedBag != null) saveData.bag = _equippedBag.Save();
            if (_equippedMelee != null) saveData.equippedMelee = _equippedMelee.Save();
            if (_equippedRange != null) saveData.equippedRange = _equippedRange.Save();
            if (_equippedGrapplingHook != null) saveData.equippedGrapplingHook = _equippedGrapplingHook.Save();
            // The link is stored as an index into the Resource tab. If the slot is no longer in
            // the tab, IndexOf gives -1, which equals InvalidIndex.
            saveData.linkedProjectileSlot = _linkedProjectileSlot != null ? _inventory[(int)InventoryTabType.Resource].IndexOf(_linkedProjectileSlot) : InvalidIndex;
            saveData.hasRavenPet = _hasRavenPet;
            saveData.hasOverlord = _hasOverlord;
            // Keys and values are copied into parallel arrays. A Dictionary enumerates Keys and
            // Values in matching order, so index i pairs one ID with its count, and Load rebuilds
            // the pairs by index.
            saveData.craftMaterialIDs = new string[_craftMaterialTab.Keys.Count];
            _craftMaterialTab.Keys.CopyTo(saveData.craftMaterialIDs, 0);
            saveData.craftMaterialCounts = new int[_craftMaterialTab.Values.Count];
            _craftMaterialTab.Values.CopyTo(saveData.craftMaterialCounts, 0);
            // The Resource tab is saved under inventoryTab. craftMaterialTab holds the Material
            // tab's slots, which are separate from the craftMaterialIDs and craftMaterialCounts
            // dictionary arrays.
            saveData.inventoryTab = SaveTab(_inventory[(int)InventoryTabType.Resource]);
            saveData.craftMaterialTab = SaveTab(_inventory[(int)InventoryTabType.Material]);
            saveData.mapTab = SaveTab(_inventory[(int)InventoryTabType.Map]);
            saveData.meleeTab = SaveTab(_inventory[(int)InventoryTabType.Melee]);
            saveData.rangeTab = SaveTab(_inventory[(int)InventoryTabType.Range]);
            // The projectile tab is a separate list outside _inventory and is saved on its own.
            saveData.projectileTab = SaveTab(_projectileTab);
            saveData.grapplingHookTab = SaveTab(_inventory[(int)InventoryTabType.GrapplingHook]);
            saveData.consumableTab = SaveTab(_inventory[(int)InventoryTabType.Consumable]);
            saveData.outfitTab = SaveTab(_inventory[(int)InventoryTabType.Outfit]);
            saveData.totemTab = SaveTab(_inventory[(int)InventoryTabType.Totem]);
            // Only the one-time add and the modifier are saved. The base maximum and current
            // stamina are not, and Load restores stamina by refilling through the setter.
            saveData.staminaOneTimeAdd = StaminaOneTimeAdd;
            saveData.staminaModifier = StaminaModifier;
            saveData.extraLoad = TempItemCollection.Save(_extraLoad);
            // ToArray copies each list, so later changes to the player's lists do not touch the
            // save object.
            saveData.breadcrumbs = _breadcrumbs.ToArray();
            saveData.upgradeReady = _upgradeReady.ToArray();
            saveData.quests = _quests.ToArray();
            saveData.firstPOIEvent = _firstPOIEvent;
            saveData.firstCombatEvent = _firstCombatEvent;
            saveData.firstMeleeEvent = _firstMeleeEvent;
            saveData.firstBowEvent = _firstBowEvent;
            saveData.firstGrapplingHookEvent = _firstGrapplingHookEvent;
            saveData.firstSailClothEvent = _firstSailClothEvent;
            saveData.firstAxeEvent = _firstAxeEvent;
            saveData.firstTotemEvent = _firstTotemEvent;
            saveData.ravenPetSpawnTime = loadRavenPetSpawnTime;
            saveData.totemStaminaGainAmount = _totemStaminaGainAmount;
            saveData.totemHealthGainAmount = _totemHealthGainAmount;
            saveData.totemAmountForUpgrade = _totemAmountForUpgrade;
            saveData.godVision = _godVision;
            saveData.meleeSlots = _meleeSlots;
            saveData.rangeSlots = _rangeSlots;
            saveData.grapplingHookSlots = _grapplingHookSlots;
            saveData.consumableSlots = _consumableSlots;
            saveData.outfitSlots = _outfitSlots;
            saveData.projectileSlots = _projectileSlots;
            saveData.canWhittleArrows = _canWhittleArrows;
            saveData.hasPumpkinPet = _hasPumpkinPet;
            return saveData;
        }

        /// <summary>
        /// Loads the values and objects of the provided <see cref="PlayerSave"/> save file.
        /// </summary>
        /// <param name="inSave">The <see cref="PlayerSave"/> instance to load from.</param>
        /// <returns><see cref="bool"/></returns>
        public bool Load(PlayerSave inSave)
        {
            // The record is restored first, and a new Player is created around this data before
            // the other fields are filled.
            _sdRecord = JsonUtility.FromJson<SRPlayer>(inSave.sdActor);
            _actor = new Player(this);
            // The checkpoint location and pose are restored as saved. The current location is
            // derived near the end of Load.
            _saveLocationType = (LocationType)inSave.locationType;
            _saveLocationName = inSave.locationName;
            _savePosition = inSave.position;
            _saveRotation = inSave.rotation;
            _difficulty = (Difficulty)inSave.difficulty;
            _undeadKillCount = inSave.undeadKillCount;
            _cookCount = inSave.cookCount;
            _craftCount = inSave.craftCount;
            _animalKillCount = inSave.animalKillCount;
            _treeChopCount = inSave.treeChopCount;
            _mapCount = inSave.mapCount;
            _championKillCount = inSave.championKillCount;
            _firesStarted = inSave.firesStarted;
            _totemAmount = inSave.totemAmount;

            // The previously equipped item is paused and handed to PrepareDestroy before it is
            // replaced, so it does not stay active alongside the loaded one.
            if (_equippedSailCloth != null)
            {
                _equippedSailCloth.Pause();
                _equippedSailCloth.PrepareDestroy();
            }

            // A null entry means nothing was equipped. Otherwise the item is created from its
            // DataID entry, loaded and cast, and the cast throws if the saved item has a different
            // type.
            if (inSave.sailCloth == null) _equippedSailCloth = null;
            else _equippedSailCloth = (OutfitData)GameData.CreateItem(inSave.sailCloth[SaveKeys.DataID]).Load(inSave.sailCloth);

            if (_equippedBag != null)
            {
                _equippedBag.Pause();
                _equippedBag.PrepareDestroy();
            }

            if (inSave.bag == null) _equippedBag = null;
            else _equippedBag = (OutfitData)GameData.CreateItem(inSave.bag[SaveKeys.DataID]).Load(inSave.bag);

            // The same replace pattern repeats for melee, range and grappling hook. Body, hands
            // and feet are not in the save, so Load leaves those fields unchanged.
            if (_equippedMelee != null)
            {
                _equippedMelee.Pause();
                _equippedMelee.PrepareDestroy();
            }

            if (inSave.equippedMelee == null) _equippedMelee = null;
            else _equippedMelee = (MeleeData)GameData.CreateItem(inSave.equippedMelee[SaveKeys.DataID]).Load(inSave.equippedMelee);

            if (_equippedRange != null)
            {
                _equippedRange.Pause();
                _equippedRange.PrepareDestroy();
            }

            if (inSave.equippedRange == null) _equippedRange = null;
            else _equippedRange = (RangeData)GameData.CreateItem(inSave.equippedRange[SaveKeys.DataID]).Load(inSave.equippedRange);

            if (_equippedGrapplingHook != null)
            {
                _equippedGrapplingHook.Pause();
                _equippedGrapplingHook.PrepareDestroy();
            }

            if (inSave.equippedGrapplingHook == null) _equippedGrapplingHook = null;
            else _equippedGrapplingHook = (GrapplingHookData)GameData.CreateItem(inSave.equippedGrapplingHook[SaveKeys.DataID]).Load(inSave.equippedGrapplingHook);

            _hasRavenPet = inSave.hasRavenPet;
            _hasOverlord = inSave.hasOverlord;
            // The dictionary is cleared and refilled pairwise by index. A duplicate ID makes
            // Dictionary.Add throw, and a counts array shorter than the IDs array throws an index
            // error.
            _craftMaterialTab.Clear();

            for (int i = 0; i < inSave.craftMaterialIDs.Length; i++)
            {
                _craftMaterialTab.Add(inSave.craftMaterialIDs[i], inSave.craftMaterialCounts[i]);
            }

            // The Resource tab is loaded before the link is resolved, because the saved link is an
            // index into this tab.
            _inventory[(int)InventoryTabType.Resource].Load(inSave.inventoryTab);
            // Example with 5 resource slots: saved index 3 links slot 3, while index 5 or -1 gives
            // no link.
            _linkedProjectileSlot = inSave.linkedProjectileSlot == InvalidIndex || 
                _inventory[(int)InventoryTabType.Resource].Count <= inSave.linkedProjectileSlot
                ? null : _inventory[(int)InventoryTabType.Resource][inSave.linkedProjectileSlot];
            _inventory[(int)InventoryTabType.Material].Load(inSave.craftMaterialTab);
            _inventory[(int)InventoryTabType.Map].Load(inSave.mapTab);
            _inventory[(int)InventoryTabType.Melee].Load(inSave.meleeTab);
            _inventory[(int)InventoryTabType.Range].Load(inSave.rangeTab);
            _projectileTab.Load(inSave.projectileTab);
            _inventory[(int)InventoryTabType.GrapplingHook].Load(inSave.grapplingHookTab);
            _inventory[(int)InventoryTabType.Consumable].Load(inSave.consumableTab);
            _inventory[(int)InventoryTabType.Outfit].Load(inSave.outfitTab);
            _inventory[(int)InventoryTabType.Totem].Load(inSave.totemTab);
            // Both values go through their setters, so the combined maximum is recomputed, stamina
            // is refilled to it and onStaminaChange fires during Load.
            StaminaOneTimeAdd = inSave.staminaOneTimeAdd;
            StaminaModifier = inSave.staminaModifier;
            _extraLoad = TempItemCollection.Load(inSave.extraLoad);
            // New lists are created from the saved arrays. A null array makes the List constructor
            // throw.
            _breadcrumbs = new List<string>(inSave.breadcrumbs);
            _upgradeReady = new List<string>(inSave.upgradeReady);
            _quests = new List<string>(inSave.quests);
            _firstPOIEvent = inSave.firstPOIEvent;
            _firstCombatEvent = inSave.firstCombatEvent;
            _firstMeleeEvent = inSave.firstMeleeEvent;
            _firstBowEvent = inSave.firstBowEvent;
            _firstGrapplingHookEvent = inSave.firstGrapplingHookEvent;
            _firstSailClothEvent = inSave.firstSailClothEvent;
            _firstAxeEvent = inSave.firstAxeEvent;
            _firstTotemEvent = inSave.firstTotemEvent;
            loadRavenPetSpawnTime = inSave.ravenPetSpawnTime;
            _totemStaminaGainAmount = inSave.totemStaminaGainAmount;
            _totemHealthGainAmount = inSave.totemHealthGainAmount;
            _totemAmountForUpgrade = inSave.totemAmountForUpgrade;
            _godVision = inSave.godVision;
            _meleeSlots = inSave.meleeSlots;
            _rangeSlots = inSave.rangeSlots;
            _grapplingHookSlots = inSave.grapplingHookSlots;
            _consumableSlots = inSave.consumableSlots;
            _outfitSlots = inSave.outfitSlots;
            _projectileSlots = inSave.projectileSlots;
            _canWhittleArrows = inSave.canWhittleArrows;
            // Loading pumpkin pet
            _hasPumpkinPet = inSave.hasPumpkinPet;
            // Name generator state is restored from the same save object through the shared
            // GameData instance.
            GameData.Instance.NameGenerator.LoadSave(inSave.nameGenerator);
            TotemData.staticTotemUsedAmount = inSave.totemUsedAmount; //Set the static totem used amount for all to access.

            // A Special save resolves to its own scene name. Every other saved type resolves to
            // the Norn home scene. Example: a Wilds save comes back into Norn home.
            LocationData locationData = TalneRexExtension.FindLocation(inSave.locationType == (int)LocationType.Special ? inSave.locationName : TalneRexConstants.NornHomeSceneName);
            CurrentLocationType = locationData.Type;
            CurrentLocationName = locationData.Name;
            // The exit index is kept only when the resolved location is NornHomeLocationData. Any
            // other location gets 0.
            _currentNornExitIndex = locationData is NornHomeLocationData nornLoc ? inSave.exitIndex : 0;

            TotemData.staticTotemUsedAmount = inSave.totemUsedAmount; //Set the static totem used amount for all to access.
            // The only return gives true. A failure shows up as a thrown exception rather than a
            // false result.
            return true;
        }
        /// <summary>
        /// Places items that are still pending: first the five outfit pieces into their fixed
        /// outfit-tab slots, then every entry of _extraLoad into its own tab.
        /// </summary>
        public void AddOrDropExtraLoad() // handle overflow
        {
            // If the body, hands, feet, or sail cloth items can't fit into their equip slot,
            // then add them to extra load so they are not lost.
            if (_equipBodyAfterSpawn != null)
            {
                // The outfit slot is found by casting the equip location to an index, so the
                // Outfit tab needs at least that many slots. When the transfer fails, the item
                // goes to extra load.
                if (!_inventory[(int)InventoryTabType.Outfit][(int)EquipLocationType.OutfitBody].TransferItems(_equipBodyAfterSpawn))
                    _extraLoad.Add(_equipBodyAfterSpawn);

                // Cleared whether or not the transfer worked, so the same item is not handled
                // twice on a later call.
                _equipBodyAfterSpawn = null;
            }

            if (_equipHandsAfterSpawn != null)
            {
                if (!_inventory[(int)InventoryTabType.Outfit][(int)EquipLocationType.OutfitHands].TransferItems(_equipHandsAfterSpawn))
                    _extraLoad.Add(_equipHandsAfterSpawn);

                _equipHandsAfterSpawn = null;
            }

            if (_equipFeetAfterSpawn != null)
            {
                if (!_inventory[(int)InventoryTabType.Outfit][(int)EquipLocationType.OutfitFeet].TransferItems(_equipFeetAfterSpawn))
                    _extraLoad.Add(_equipFeetAfterSpawn);

                _equipFeetAfterSpawn = null;
            }

            if (_equipSailClothAfterSpawn != null)
            {
                if (!_inventory[(int)InventoryTabType.Outfit][(int)EquipLocationType.SailCloth].TransferItems(_equipSailClothAfterSpawn))
                    _extraLoad.Add(_equipSailClothAfterSpawn);

                _equipSailClothAfterSpawn = null;
            }

            if (_equipBagAfterSpawn != null)
            {
                if (!_inventory[(int)InventoryTabType.Outfit][(int)EquipLocationType.Bag].TransferItems(_equipBagAfterSpawn))
                    _extraLoad.Add(_equipBagAfterSpawn);

                _equipBagAfterSpawn = null;
            }

            // Entries are set to null instead of being removed, which keeps indexes stable during
            // the loop. Nulls left by earlier calls are skipped.
            for (int i = 0; i < _extraLoad.Count; i++)
            {
                if (_extraLoad[i] == null)
                    continue;

                // An empty stack is destroyed and dropped without trying to add it anywhere.
                if (_extraLoad[i] != null && _extraLoad[i].Count <= 0)
                {
                    _extraLoad[i].PrepareDestroy();
                    _extraLoad[i] = null;
                    continue;
                }

                // The item's own tab is used. On success the inventory now holds it, so the entry
                // is cleared.
                if (AddToInventory(_extraLoad[i], _extraLoad[i].InventoryTab))
                {
                    _extraLoad[i] = null;
                    continue;
                }

                // A failed add can still have stacked part of a consumable into existing Resource
                // slots. An entry brought to zero is destroyed, and anything left stays for a
                // later call.
                if (_extraLoad[i].Count <= 0)
                {
                    _extraLoad[i].PrepareDestroy();
                    _extraLoad[i] = null;
                }
            }
        }
        /// <summary>
        /// Puts every field back to its starting value. Lists are cleared or rebuilt, and equipped
        /// items are paused and destroyed. _sdRecord is left as it is, and Clear sets it to null
        /// before calling this.
        /// </summary>
        public override void ResetValue()
        {
            _actor = null;
            _difficulty = Difficulty.Undefined;
            _saveLocationType = LocationType.Invalid;
            _saveLocationName = null;
            _savePosition = Vector3.zero;
            _saveRotation = Quaternion.identity;
            _currentLocationType = LocationType.Invalid;
            _currentLocationName = null;
            // Only the base maximum is reset. The cached combined maximum is not recomputed until
            // a stamina setter runs.
            _maxStamina = TalneRexConstants.DefaultPlayerStamina;
            _staminaOneTimeAdd = 0;
            _staminaModifier = 0;
            _stamina = 0;
            // Slot counts are set before the tab lists below, because those lists take their
            // initial capacities from these fields.
            _meleeSlots = TalneRexConstants.DefaultSlotCount;
            _rangeSlots = TalneRexConstants.DefaultSlotCount;
            _grapplingHookSlots = TalneRexConstants.DefaultSlotCount;
            _consumableSlots = TalneRexConstants.DefaultSlotCount;
            _outfitSlots = OutfitInitSlots;
            _projectileSlots = TalneRexConstants.DefaultSlotCount;
            _totemStaminaGainAmount = 0;
            _totemHealthGainAmount = 0;
            _totemAmountForUpgrade = 0;
            _exhaustion = 0;
            _hunger = 0;
            _cold = 0;
            _godVision = 0;
            _undeadKillCount = 0;
            _cookCount = 0;
            _craftCount = 0;
            _animalKillCount = 0;
            _treeChopCount = 0;
            _mapCount = 0;
            _championKillCount = 0;
            _firesStarted = 0;
            _totemUsedAmount = 0;
            _totemAmount = 0;
            _canWhittleArrows = false;
            // Copies the just-zeroed TotemUsedAmount into the shared static, so other users of
            // TotemData see 0 after a reset.
            TotemData.staticTotemUsedAmount = TotemUsedAmount;
            _firstPOIEvent = false;
            _firstCombatEvent = false;
            _firstMeleeEvent = false;
            _firstBowEvent = false;
            _firstGrapplingHookEvent = false;
            _firstSailClothEvent = false;
            _firstAxeEvent = false;
            _firstTotemEvent = false;
            _hasRavenPet = false;
            _hasOverlord = false;
			// Added for pumpkin pet
            _hasPumpkinPet = false;
            // These lists are cleared rather than replaced, so references to them stay valid. The
            // tab lists further down are new objects.
            _breadcrumbs.Clear();
            _upgradeReady.Clear();
            _quests.Clear();
            _currentNornExitIndex = 0;

            // Each equipped item is paused and destroyed before its reference is dropped. The same
            // steps repeat for all eight equipped slots.
            if (_equippedMelee != null)
            {
                _equippedMelee.Pause();
                _equippedMelee.PrepareDestroy();
                _equippedMelee = null;
            }

            if (_equippedRange != null)
            {
                _equippedRange.Pause();
                _equippedRange.PrepareDestroy();
                _equippedRange = null;
            }

            if (_equippedGrapplingHook != null)
            {
                _equippedGrapplingHook.Pause();
                _equippedGrapplingHook.PrepareDestroy();
                _equippedGrapplingHook = null;
            }

            if (_equippedOutfitBody != null)
            {
                _equippedOutfitBody.Pause();
                _equippedOutfitBody.PrepareDestroy();
                _equippedOutfitBody = null;
            }

            if (_equippedOutfitHands != null)
            {
                _equippedOutfitHands.Pause();
                _equippedOutfitHands.PrepareDestroy();
                _equippedOutfitHands = null;
            }

            if (_equippedOutfitFeet != null)
            {
                _equippedOutfitFeet.Pause();
                _equippedOutfitFeet.PrepareDestroy();
                _equippedOutfitFeet = null;
            }

            if (_equippedSailCloth != null)
            {
                _equippedSailCloth.Pause();
                _equippedSailCloth.PrepareDestroy();
                _equippedSailCloth = null;
            }

            if (_equippedBag != null)
            {
                _equippedBag.Pause();
                _equippedBag.PrepareDestroy();
                _equippedBag = null;
            }

            _equipBodyAfterSpawn = null;
            _equipHandsAfterSpawn = null;
            _equipFeetAfterSpawn = null;
            _equipBagAfterSpawn = null;
            _equipSailClothAfterSpawn = null;

            _linkedMelee = null;
            _linkedRange = null;
            _previousAimableWeapon = EquipLocationType.Invalid;
            _linkedProjectileSlot = null;
            _linkedGrapplingHook = null;
            // The dictionary is replaced, not cleared, so any previously handed-out reference
            // keeps the old contents.
            _craftMaterialTab = new Dictionary<string, int>(TalneRexConstants.DefaultMaterialCapacity);
            // Capacity doubles as the slot limit. A list made with capacity 4 is full to
            // IsSlotAvaliable once it holds 4 slots. List grows its capacity on Add past that, so
            // the limit holds only because additions check IsSlotAvaliable first.
            _inventory = new List<InventorySlot>[TalneRexExtension.InventoryTabTypeCount]
            {
                new List<InventorySlot>(TalneRexConstants.DefaultResourceCapacity),
                new List<InventorySlot>(TalneRexConstants.DefaultMaterialCapacity),
                new List<InventorySlot>(TalneRexConstants.DefaultMapCapacity),
                new List<InventorySlot>(_meleeSlots),
                new List<InventorySlot>(_rangeSlots),
                new List<InventorySlot>(_grapplingHookSlots),
                new List<InventorySlot>(_consumableSlots),
                new List<InventorySlot>(_outfitSlots),
                new List<InventorySlot>(TalneRexConstants.DefaultSlotCount),
                new List<InventorySlot>(TalneRexConstants.DefaultSlotCount),
                new List<InventorySlot>(TalneRexConstants.DefaultSlotCount),
                new List<InventorySlot>(TalneRexConstants.DefaultSlotCount), //Added custom inventory.
                new List<InventorySlot>(4),	//Added bag max slot.
                new List<InventorySlot>(TalneRexConstants.DefaultSlotCount) // Quest
            };
            // The projectile tab gets capacity _projectileSlots and lives outside the _inventory
            // array.
            _projectileTab = new List<InventorySlot>(_projectileSlots);
            // A fresh extra-load list, so items left in the old one are dropped without
            // PrepareDestroy.
            _extraLoad = new List<ItemData>(1);
        }
        public override void Destroy(bool inIncludeGameObject = true)
        {
            // The stamina bonuses are zeroed through their setters, so listeners are told and
            // stamina refills to the base maximum before base.Destroy runs.
            StaminaModifier = 0;
            StaminaOneTimeAdd = 0;
            base.Destroy(inIncludeGameObject);
        }

        /// <summary>
        /// Set how long this game has been played, in seconds.
        /// </summary>
        public void SetPlayTime(float inPlayTime)
        {
            _countUpPlayTime = inPlayTime;
        }

        public void NewGame(Difficulty inDifficulty)
        {
            // Takes the player record from the static data manager instead of a save. Counters and
            // flags are not reset here, so a fresh instance carries the constructor's ResetValue
            // values.
            _sdRecord = TalneRex.Manager.StaticDataManager.Instance.srPlayer;
            _difficulty = inDifficulty;
            string sceneName = TalneRexConstants.NornHomeSceneName;
            LocationData locationData = TalneRexExtension.FindLocation(sceneName);
            // The checkpoint and the current location are both set to Norn home, so a Save right
            // after NewGame writes the same location either way.
            _saveLocationType = CurrentLocationType = locationData.Type;
            _saveLocationName = CurrentLocationName = locationData.Name;
            // Slot counts are reset before the lists because the list capacities below come from
            // them.
            _meleeSlots = TalneRexConstants.DefaultSlotCount;
            _rangeSlots = TalneRexConstants.DefaultSlotCount;
            _grapplingHookSlots = TalneRexConstants.DefaultSlotCount;
            _consumableSlots = TalneRexConstants.DefaultSlotCount;
            _outfitSlots = OutfitInitSlots;
            _projectileSlots = TalneRexConstants.DefaultSlotCount;

            _craftMaterialTab = new Dictionary<string, int>(TalneRexConstants.DefaultMaterialCapacity);
            _inventory = new List<InventorySlot>[TalneRexExtension.InventoryTabTypeCount]
            {
                new List<InventorySlot>(TalneRexConstants.DefaultResourceCapacity),
                new List<InventorySlot>(TalneRexConstants.DefaultMaterialCapacity),
                new List<InventorySlot>(TalneRexConstants.DefaultMapCapacity),
                new List<InventorySlot>(_meleeSlots),
                new List<InventorySlot>(_rangeSlots),
                new List<InventorySlot>(_grapplingHookSlots),
                new List<InventorySlot>(_consumableSlots),
                new List<InventorySlot>(_outfitSlots),
                new List<InventorySlot>(TalneRexConstants.DefaultSlotCount),
                new List<InventorySlot>(TalneRexConstants.DefaultSlotCount),
                new List<InventorySlot>(TalneRexConstants.DefaultSlotCount),
                new List<InventorySlot>(TalneRexConstants.DefaultSlotCount),    //Added totem inventory.
                new List<InventorySlot>(4),	//Added bag max slot.
                new List<InventorySlot>(TalneRexConstants.DefaultSlotCount) // Quest
            };
            _projectileTab = new List<InventorySlot>(_projectileSlots);
            _extraLoad = new List<ItemData>(1);
            // The default outfit is added directly, without IsSlotAvaliable. That check reads the
            // Outfit tab's first slot, so the tab needs this entry first.
            _inventory[(int)InventoryTabType.Outfit].Add(new InventorySlot(GameData.CreateItem(GameData.Instance.DefaultOutfit.dataID, GameData.Instance.DefaultOutfit.statRange)));

            for (int i = 0; i < GameData.Instance.StartItems.Length; i++)
            {
                ItemStart itemStart = GameData.Instance.StartItems[i];
                // Each start item goes to its own tab. With forced linking, the last start item of
                // each weapon tab ends up linked. A false return from AddToInventory is not
                // checked, so an item that does not fit is skipped.
                AddToInventory(GameData.CreateItem(itemStart.dataID, itemStart.statRange), inAddToPickupAnimationQueue: false, inForceLinkedWeapon: true);
            }
		}

        public bool InstantiateGameObject()
        {
            // The actor is created from the shared prefab and replaces whatever actor reference
            // was stored before.
            _actor = (Player)GameData.Instance.PrefabActor.Create(this);

            for (int i = 0; i < _projectileTab.Count; i++)
            {
                // Effects are created for every projectile already in the projectile tab, so
                // loaded projectiles have their visuals once the actor exists.
                _projectileTab[i].ObjectData.CreateEffect();
            }

            // Routes craft-increment prompts to this actor. DestroyGameObject sets the callback
            // back to null.
            ItemPromptContent.Instance.onIncrementCraftItem = _actor.OnIncrementCraftItem;
            // The result of spawning is whatever the actor's Load reports.
            return _actor.Load();
        }
        public void Clear()
        {
            // The record is set to null before ResetValue, because ResetValue itself leaves
            // _sdRecord unchanged.
            _sdRecord = null;
            ResetValue();
        }

        public void DestroyGameObject()
        {
            // The prompt callback is cleared before the null check, so it is detached even when no
            // actor exists.
            ItemPromptContent.Instance.onIncrementCraftItem = null;

            if (_actor == null) return;
            _actor.Unload(false, true);
        }

        public List<InventorySlot> GetItemDataList(InventoryTabType inTab)
        {
            // Returns the live list, not a copy, so a caller's changes skip the onInventoryChange
            // event.
            return _inventory[(int)inTab];
        }

        public bool AddToInventory(ItemData inData, InventoryTabType inTab = InventoryTabType.Invalid, bool inAddToPickupAnimationQueue = false, bool inForceLinkedWeapon = false)
        {
            // The starting count is remembered for quest messages and as an upper bound on the
            // count after stacking.
            int amount = inData.Count;

            // Stacking into the Resource tab is tried for consumables: by the record type when no
            // tab is given, or by an explicit Consumable tab. It also requires that the Resource
            // tab is not full.
            if ((inTab == InventoryTabType.Invalid ? inData.SDRecord is SRConsumable : inTab == InventoryTabType.Consumable) &&
                IsSlotAvaliable(InventoryTabType.Resource))
            {
                foreach (InventorySlot slot in _inventory[(int)InventoryTabType.Resource])
                {
                    ItemData resourceData = slot.ObjectData;

                    // Only partial stacks of the same Id qualify, meaning slots whose count is
                    // below the item's _stackAble.
                    if (resourceData.Id == inData.Id &&
                        resourceData.Count < resourceData._stackAble)
                    {
                        // StackToPartialSlot reports how many units moved, and the incoming item's
                        // count drops by that amount.
                        int transferCount = slot.StackToPartialSlot(inData);

                        if (transferCount > 0)
                            inData.Count -= transferCount;

                        // Arrow pickups report the original amount and the item status to quests
                        // unless quest quantities are locked.
                        if (!QuestManager.LockForQuestQuantity && inData.Id == TalneRexConstants.ArrowDataID)
                        {
                            QuestManager.Instance.SendMessage("SUCCEED", "PICKED UP", "ARROW", 0, amount, true);
                            QuestManager.Instance.SendMessage("STATUS OF", "ARROW PICKED UP", "IS PROVIDED", 0, (int)inData.Status, true);
                            QuestManager.Instance.SendMessage("IS INVENTORY", "CHECK", "ARROW", 0, amount, true);
                        }

                        CallOnInventoryChange(InventoryTabType.Resource);
                    }

                    // Keeps the count from rising above its starting value after the transfer.
                    if (inData.Count > amount ) inData.Count = amount;

                    // A fully absorbed item is destroyed unless it is linked. A linked item is
                    // kept with count 1 and its game object hidden, so the link still points at a
                    // live object.
                    if (inData.Count <= 0)
                    {
                        if (!IsLinked(inData))
                            inData.PrepareDestroy();
                        else
                        {
                            inData.Count = 1;
                            inData.Item.gameObject.SetActive(false);
                        }

                        // Switching the tab makes the event below report the Resource tab, where
                        // the units ended up.
                        inTab = InventoryTabType.Resource;
                        break;
                    }
                }

                // The whole stack was absorbed, so no new slot is added and the call succeeds.
                if (inData.Count <= 0)
                {
                    CallOnInventoryChange(inTab);
                    return true;
                }
            }

            // With no tab given, the item's own tab decides where a new slot goes.
            if (inTab == InventoryTabType.Invalid)
                inTab = inData.InventoryTab;

            // A full tab returns false. Units already stacked above stay moved, so inData may now
            // hold fewer than it started with.
            if (!IsSlotAvaliable(inTab, inData))
                return false;

            // The remainder goes into a new slot appended at the end of the tab, and listeners are
            // told.
            _inventory[(int)inTab].Add(new InventorySlot(inData));
            CallOnInventoryChange(inTab);

            // Queueing the pickup animation uses _actor, so this flag needs a spawned actor.
            if (inAddToPickupAnimationQueue)
                _actor.PushPickupItem(inData);

            // New weapons become linked when forced or when their tab has no link yet. Example:
            // picking up a second bow without force keeps the first bow linked.
            switch (inTab)
            {
                case InventoryTabType.Resource:
                    {
                        switch (inData.Id)
                        {
                            case TalneRexConstants.ArrowDataID:
                                {
                                    // A new arrow slot is linked when forced, or when there is no
                                    // linked slot or the linked slot is empty.
                                    if (inForceLinkedWeapon || _linkedProjectileSlot == null || _linkedProjectileSlot.ObjectData == null)
                                        _linkedProjectileSlot = _inventory[(int)inTab].FindSlot(x => x.ObjectData == inData);
                                    break;
                                }
                        }
                        break;
                    }
                case InventoryTabType.Melee:
                    {
                        if (inForceLinkedWeapon || _linkedMelee == null)
                            _linkedMelee = (MeleeData)inData;

                        break;
                    }
                case InventoryTabType.Range:
                    {
                        if (inForceLinkedWeapon || _linkedRange == null)
                        {
                            _linkedRange = (RangeData)inData;
                        }

                        // When a projectile slot is linked, quests get its current count: arrows
                        // as an inventory check unless quantities are locked, other projectiles as
                        // a projectile check.
                        if (_linkedProjectileSlot != null && _linkedProjectileSlot.ObjectData != null &&
                            _linkedProjectileSlot.ObjectData is ProjectileData resource)
                        {
                            (resource.Id == TalneRexConstants.ArrowDataID ? (
                                QuestManager.LockForQuestQuantity ? (Action)null
                                : () => QuestManager.Instance.SendMessage("IS INVENTORY", "CHECK", "ARROW", 0, _linkedProjectileSlot.ObjectData.Count))
                            : (true ? () => QuestManager.Instance.SendMessage("IS PROJECTILE", "CHECK", _linkedProjectileSlot.ObjectData.Id, 0, _linkedProjectileSlot.ObjectData.Count) : (Action)null))?.Invoke();
                        }

                        break;
                    }
                case InventoryTabType.GrapplingHook:
                    {
                        if (inForceLinkedWeapon || _linkedGrapplingHook == null)
                            _linkedGrapplingHook = (GrapplingHookData)inData;
                        break;
                    }
            }

            return true;
        }

        /// <summary>
        /// Clears the link that points at the removed item. When that item was also equipped,
        /// another item from the same tab is equipped. Then every slot holding the item is removed.
        /// </summary>
        public void RemoveFromInventory(ItemData inData, InventoryTabType inTab = InventoryTabType.Invalid)
        {
            if (inTab == InventoryTabType.Invalid && inData != null)
            {
                inTab = inData.InventoryTab;
            }

            EquipLocationType changedLocation = EquipLocationType.Invalid;

            switch (inTab)
            {
                case InventoryTabType.Resource:
                    {
                        // Only an arrow that is the linked projectile clears the link. Range is
                        // flagged when the equipped range weapon's projectile index points at that
                        // arrow, but the re-equip step below skips the Resource tab.
                        if (inData != null && inData.Id == TalneRexConstants.ArrowDataID && _linkedProjectileSlot != null && _linkedProjectileSlot.ObjectData == inData)
                        {
                            _linkedProjectileSlot = null;
                            RangeData equippedRange = EquippedRange;

                            if (equippedRange != null && equippedRange.ProjectileSlotIndex == FindIndex(_inventory[(int)inTab], inData))
                            {
                                changedLocation = EquipLocationType.Range;
                            }
                        }

                        break;
                    }
                case InventoryTabType.Melee:
                    {
                        // Links and equipped items are compared by reference, so only the exact
                        // item object counts.
                        if (_linkedMelee == inData)
                        {
                            _linkedMelee = null;
                            MeleeData equippedMelee = EquippedMelee;

                            if (equippedMelee != null && equippedMelee == inData)
                            {
                                changedLocation = EquipLocationType.Melee;
                            }
                        }

                        break;
                    }
                case InventoryTabType.Range:
                    {
                        if (_linkedRange == inData)
                        {
                            _linkedRange = null;
                            RangeData equippedRange = EquippedRange;

                            if (equippedRange != null && equippedRange == inData)
                            {
                                changedLocation = EquipLocationType.Range;
                            }
                        }

                        break;
                    }
                case InventoryTabType.GrapplingHook:
                    {
                        if (_linkedGrapplingHook == inData)
                        {
                            _linkedGrapplingHook = null;
                            GrapplingHookData equippedGrapplingHook = EquippedGrapplingHook;

                            if (equippedGrapplingHook != null && equippedGrapplingHook == inData)
                            {
                                changedLocation = EquipLocationType.GrapplingHook;
                            }
                        }

                        break;
                    }
            }

            // A replacement is picked only outside the Resource tab, and only when the tab has
            // another slot to move to.
            if (changedLocation != EquipLocationType.Invalid && inTab != InventoryTabType.Resource && _inventory[(int)inTab].Count > 1)
            {
                // Runs while the removed item is still in the tab. If it sits at index 0, index 1
                // is equipped, otherwise index 0. Example: [A,B,C] removing B equips A, and
                // removing A equips B.
                Equip(_inventory[(int)inTab][_inventory[(int)inTab].FindIndex(x => x.ObjectData == inData) == 0 ? 1 : 0].ObjectData, changedLocation);
            }

            // Every slot that references the item is removed, so duplicates of the same object go
            // in one call.
            _inventory[(int)inTab].RemoveAll(x => x.ObjectData == inData);
            CallOnInventoryChange(inTab);
		}

        public bool EmptyTab(List<InventorySlot> inTab)
        {
            // A null tab returns false. Otherwise every item is handed to PrepareDestroy before
            // the list is emptied.
            if (inTab == null)
                return false;

            for (int i = 0; i < inTab.Count; i++)
            {
                inTab[i].ObjectData.PrepareDestroy();
            }

            inTab.Clear();
            return true;
        }

        public bool HasItem(string[] inItem, InventoryTabType inTab)
        {
            // Only the first string is turned into an item ID. Any further strings narrow the
            // match to those exact Ids.
            int dataID = (int)GameData.EnumerateItem(inItem[0]);

            // The fragment case accepts any item whose enumerated ID lies between
            // MotherCookpotFragment and MotherCookpotStoveFragment, ignoring the array's other
            // entries.
            if (dataID == (int)ItemsID.MotherCookpotFragment)
            {
                for (int i = (int)ItemsID.MotherCookpotFragment; i <= (int)ItemsID.MotherCookpotStoveFragment; i++)
                {
                    // Linked items never count as owned, so an equipped or linked weapon cannot
                    // satisfy the check.
                    if (_inventory[(int)inTab].Exists(x => (int)GameData.EnumerateItem(x.ObjectData.Id) == i
                    && !IsLinked(x.ObjectData))) return true;
                }
            }
            else
                return _inventory[(int)inTab].Exists(x => (int)GameData.EnumerateItem(x.ObjectData.Id) == dataID
            && (inItem.Length > 1 ? Array.IndexOf(inItem, x.ObjectData.Id) != TalneRexConstants.InvalidIndex : true)
            && !IsLinked(x.ObjectData));

            // Reached only when the fragment search finds nothing.
            return false;
        }


        public bool HasItem(string inItem, InventoryTabType inTab, bool inAnyTier)
        {
            int dataID = (int)GameData.EnumerateItem(inItem);
            // With inAnyTier, IDs are compared after integer division by 10. Example: an item
            // enumerating to 123 matches dataID 12, but not 123. Without it the full ID must
            // match.
            return inAnyTier ? _inventory[(int)inTab].Exists(x => (int)GameData.EnumerateItem(x.ObjectData.Id) / 10 == dataID) : _inventory[(int)inTab].Exists(x => (int)GameData.EnumerateItem(x.ObjectData.Id) == dataID);
        }

        public void CallOnInventoryChange(InventoryTabType inTab)
        {
            onInventoryChange?.Invoke(this, inTab);
        }

        public int GetCraftMaterialCount(string inID)
        {
            // An ID missing from the dictionary reads as 0 instead of throwing.
            return _craftMaterialTab.TryGetValue(inID, out int count) ? count : 0;
        }

        public bool SetCraftMaterialCount(string inID, int inCount, bool inCallEvent = true)
        {
            // IDs not already in the dictionary are rejected, and nothing changes.
            if (!_craftMaterialTab.TryGetValue(inID, out int count))
                return false;

            // Despite the name, inCount is added as a delta and the result is not clamped.
            // Example: 10 with -3 becomes 7, and 2 with -5 becomes -3.
            _craftMaterialTab[inID] += inCount;

            // Negative deltas for five known IDs report the consumed amount as a positive number.
            // Example: -3 Planks sends CONSUME PLANK with 3.
            if (inCount < 0 && !QuestManager.LockForQuestQuantity)
            {
                switch (inID)
                {
                    case "Planks":
                        QuestManager.Instance.SendMessage("SUCCEED", "CONSUME", "PLANK", 0, -inCount);
                        break;

                    case "Colors":
                        QuestManager.Instance.SendMessage("SUCCEED", "CONSUME", "COLOR", 0, -inCount);
                        break;

                    case "Gems":
                        QuestManager.Instance.SendMessage("SUCCEED", "CONSUME", "GEM", 0, -inCount);
                        break;

                    case "Wood":
                        QuestManager.Instance.SendMessage("SUCCEED", "CONSUME", "WOOD", 0, -inCount);
                        break;

                    case "Gleamglass":
                        QuestManager.Instance.SendMessage("SUCCEED", "CONSUME", "GLASS", 0, -inCount);
                        break;
                }
            }

            // With the event suppressed the count still changes, and the call returns before any
            // prompt.
            if (!inCallEvent)
                return true;

            if (_actor != null)
            {
                // While paused, the two craft material prompts are shown for a duration if the
                // prompt allows it. Otherwise the actor's increment handler receives the ID and
                // the delta.
                if (GameMain.Paused && ItemPromptContent.Instance.CanDisplayCraftMaterial(Actor))
                {
                    ItemPromptContent.Instance.ShowItemPromptForDuration(_actor.CraftMaterialBackpackInfo);
                    ItemPromptContent.Instance.ShowItemPromptForDuration(_actor.CraftMaterialManagerInfo);
                }
                else
                {
                    _actor.OnIncrementCraftItem(ItemPrompt.PromptEvent.CraftMaterial, inID, inCount);
                }
            }

            return true;
        }

        /// <summary>
        /// Each location returns early when the same item is already equipped. The load itself runs
        /// inside Actor.View.TryAction, and bookkeeping such as links and the previous weapon is
        /// updated only when TryAction reports success.
        /// </summary>
        public void Equip(ObjectData inData, EquipLocationType inLocation, bool inPlayAnimation = true)
        {
            ItemData combat;
            RangeData range;
            GrapplingHookData grapplingHook;
            OutfitData outfitData;

            switch (inLocation)
            {
                case EquipLocationType.Melee:
                    {
                        combat = (ItemData)inData;
                        MeleeData equippedMelee = EquippedMelee;

                        if (equippedMelee != null && equippedMelee == combat)
                            return;

                        // A token set is built only while deserializing or when the record has an
                        // attack limiter. Otherwise TryAction gets null.
                        HashSet<ActionToken> token = LevelSerializer.IsDeserializing || _sdRecord.hasAttackLimiter ? new HashSet<ActionToken>() : null;
                        
                        if (token != null)
                            token.Add(new ActionToken(this, ActionType.Melee, 1.25f, inTrackable: false, inUnique: true, inInterruptible: false));

                        // With animation, the loader is the action callback. Without it, an
                        // Instant action loads and then hands the token to View.ActionToken.
                        if (Actor.View.TryAction(inPlayAnimation ? ActionType.EquipMelee : ActionType.Instant, token, inPlayAnimation ? () => Actor.LoadObject(combat, inLocation, inPlayAnimation) : delegate
                        {
                            Actor.LoadObject(combat, inLocation, inPlayAnimation);
                            if (token != null)
                                Actor.View.ActionToken(token);
                        }))
                            _previousAimableWeapon = _equippedMelee != null && _equippedRange == null ? EquipLocationType.Melee : EquipLocationType.Range;

                        return;
                    }
                case EquipLocationType.Range:
                    {
                        combat = (ItemData)inData;
                        // The cast throws if the data is not a RangeData, before any equip work
                        // starts.
                        range = (RangeData)inData;
                        RangeData equippedRange = EquippedRange;

                        if (equippedRange != null && equippedRange == combat)
                            return;

                        HashSet<ActionToken> token = LevelSerializer.IsDeserializing || _sdRecord.hasAttackLimiter ? new HashSet<ActionToken>() : null;
                        
                        if (token != null)
                            token.Add(new ActionToken(this, ActionType.Range, 1.25f, inTrackable: false, inUnique: true, inInterruptible: false));

                        if (Actor.View.TryAction(inPlayAnimation ? ActionType.EquipRange : ActionType.Instant, token, inPlayAnimation ? () => Actor.LoadObject(combat, inLocation, inPlayAnimation) : delegate
                        {
                            Actor.LoadObject(combat, inLocation, inPlayAnimation);
                            if (token != null)
                                Actor.View.ActionToken(token);
                        }))
                        {
                            // The weapon's projectile index must point at an arrow inside the
                            // Resource tab. Example: index 2 with only 2 resource slots clears the
                            // link.
                            if (range.ProjectileSlotIndex >= _inventory[(int)InventoryTabType.Resource].Count ||
                                _inventory[(int)InventoryTabType.Resource][range.ProjectileSlotIndex].ObjectData == null ||
                                _inventory[(int)InventoryTabType.Resource][range.ProjectileSlotIndex].ObjectData.Id != TalneRexConstants.ArrowDataID)
                            {
                                _linkedProjectileSlot = null;
                            }
                            else
                            {
                                // An existing arrow link is kept. Only a missing or non-arrow link
                                // is replaced by the slot at the weapon's index.
                                if (_linkedProjectileSlot == null || (_linkedProjectileSlot.ObjectData == null ||
                                    _linkedProjectileSlot.ObjectData.Id != TalneRexConstants.ArrowDataID))
                                {
                                    _linkedProjectileSlot = _inventory[(int)InventoryTabType.Resource][range.ProjectileSlotIndex];
                                }
                            }

                            _previousAimableWeapon = _equippedMelee != null && _equippedRange == null ? EquipLocationType.Melee : EquipLocationType.Range;
                        }

                        return;
                    }
                case EquipLocationType.GrapplingHook:
                    {
                        combat = (ItemData)inData;
                        grapplingHook = (GrapplingHookData)inData;
                        GrapplingHookData equippedGrapplingHook = EquippedGrapplingHook;

                        if (equippedGrapplingHook != null && equippedGrapplingHook == combat)
                            return;

                        HashSet<ActionToken> token = LevelSerializer.IsDeserializing || _sdRecord.hasAttackLimiter ? new HashSet<ActionToken>() : null;
                        
                        if (token != null)
                            token.Add(new ActionToken(this, ActionType.GrapplingHook, 1.25f, inTrackable: false, inUnique: true, inInterruptible: false));

                        if (Actor.View.TryAction(inPlayAnimation ? ActionType.EquipGrapplingHook : ActionType.Instant, token, inPlayAnimation ? () => Actor.LoadObject(combat, inLocation, inPlayAnimation) : delegate
                        {
                            Actor.LoadObject(combat, inLocation, inPlayAnimation);
                            if (token != null)
                                Actor.View.ActionToken(token);
                        }))
                        {
                            // After a successful equip, FakeA becomes TrueA and FakeB becomes
                            // TrueB. Any other state is set through SetGrapplingHookState(1,
                            // false).
                            switch (grapplingHook.State)
                            {
                                case GrapplingHookState.FakeA:
                                    {
                                        grapplingHook.State = GrapplingHookState.TrueA;
                                        break;
                                    }
                                case GrapplingHookState.FakeB:
                                    {
                                        grapplingHook.State = GrapplingHookState.TrueB;
                                        break;
                                    }
                                default:
                                    {
                                        grapplingHook.SetGrapplingHookState(1, false);
                                        break;
                                    }
                            }
                        }

                        return;
                    }
                case EquipLocationType.OutfitBody:
                case EquipLocationType.OutfitHands:
                case EquipLocationType.OutfitFeet:
                case EquipLocationType.SailCloth:
                case EquipLocationType.Bag:
                    {
                        // All five outfit locations share this path, and the cast throws for
                        // non-outfit data. Re-equipping the item already in the sail-cloth slot
                        // returns early. The other outfit locations always go on to TryAction.
                        outfitData = (OutfitData)inData;
                        OutfitData equippedSailCloth = EquippedSailCloth;

                        if (equippedSailCloth != null && equippedSailCloth == outfitData)
                            return;

                        // Outfits always use a token, unlike weapons, and the instant path passes
                        // it to View.ActionToken after loading.
                        HashSet<ActionToken> token = new HashSet<ActionToken>();
                        token.Add(new ActionToken(this, ActionType.Outfit, 1.25f, inTrackable: false, inUnique: true, inInterruptible: false));

                        if (Actor.View.TryAction(inPlayAnimation ? ActionType.EquipOutfit : ActionType.Instant, token, inPlayAnimation ? () => Actor.LoadObject(outfitData, inLocation, inPlayAnimation) : delegate
                        {
                            Actor.LoadObject(outfitData, inLocation, inPlayAnimation);
                            Actor.View.ActionToken(token);
                        }))
                        {
                        }

                        return;
                    }
            }

        }

        /// <summary>
        /// Mirrors Equip. An empty weapon slot returns at once, and removeLink clears the matching
        /// link only when TryAction succeeds.
        /// </summary>
        public void Unequip(EquipLocationType inLocation, bool removeLink, bool inPlayAnimation = false)
        {
            switch (inLocation)
            {
                case EquipLocationType.Melee:
                    {
                        MeleeData equippedMelee = EquippedMelee;

                        if (equippedMelee == null)
                            return;

                        // Same token rule as Equip: a set only while deserializing or with an
                        // attack limiter.
                        HashSet<ActionToken> token = LevelSerializer.IsDeserializing  || _sdRecord.hasAttackLimiter ? new HashSet<ActionToken>() : null;
                        
                        if (token != null)
                            token.Add(new ActionToken(this, ActionType.Melee, 1.25f, inTrackable: false, inUnique: true, inInterruptible: false));

                        if (Actor.View.TryAction(inPlayAnimation ? ActionType.EquipMelee : ActionType.Instant, token, inPlayAnimation ? () => Actor.UnloadObject(inLocation, inPlayAnimation) : delegate
                        {
                            Actor.UnloadObject(inLocation, inPlayAnimation);
                            if (token != null)
                                Actor.View.ActionToken(token);
                        }))
                        {
                            if (removeLink)
                                LinkedMelee = null;
                        }

                        return;
                    }
                case EquipLocationType.Range:
                    {
                        RangeData equippedRange = EquippedRange;

                        if (equippedRange == null)
                            return;

                        HashSet<ActionToken> token = LevelSerializer.IsDeserializing  || _sdRecord.hasAttackLimiter ? new HashSet<ActionToken>() : null;
                        
                        if (token != null)
                            token.Add(new ActionToken(this, ActionType.Range, 1.25f, inTrackable: false, inUnique: true, inInterruptible: false));

                        if (Actor.View.TryAction(inPlayAnimation ? ActionType.EquipRange : ActionType.Instant, token, inPlayAnimation ? () => Actor.UnloadObject(inLocation, inPlayAnimation) : delegate
                        {
                            Actor.UnloadObject(inLocation, inPlayAnimation);
                            if (token != null)
                                Actor.View.ActionToken(token);
                        }))
                        {
                            if (removeLink)
                                LinkedRange = null;
                        }

                        return;
                    }
                case EquipLocationType.GrapplingHook:
                    {
                        GrapplingHookData equippedGrapplingHook = EquippedGrapplingHook;

                        if (equippedGrapplingHook == null)
                            return;

                        HashSet<ActionToken> token = LevelSerializer.IsDeserializing  || _sdRecord.hasAttackLimiter ? new HashSet<ActionToken>() : null;
                        
                        if (token != null)
                            token.Add(new ActionToken(this, ActionType.GrapplingHook, 1.25f, inTrackable: false, inUnique: true, inInterruptible: false));

                        if (Actor.View.TryAction(inPlayAnimation ? ActionType.EquipGrapplingHook : ActionType.Instant, token, inPlayAnimation ? () => Actor.UnloadObject(inLocation, inPlayAnimation) : delegate
                        {
                            Actor.UnloadObject(inLocation, inPlayAnimation);
                            if (token != null)
                                Actor.View.ActionToken(token);
                        }))
                        {
                            if (removeLink)
                                LinkedGrapplingHook = null;
                        }

                        return;
                    }
                case EquipLocationType.OutfitBody:
                case EquipLocationType.OutfitHands:
                case EquipLocationType.OutfitFeet:
                case EquipLocationType.SailCloth:
                case EquipLocationType.Bag:
                    {
                        // Outfit unequips always build a token and call TryAction without checking
                        // whether anything is equipped at that location.
                        HashSet<ActionToken> token = new HashSet<ActionToken>();
                        token.Add(new ActionToken(this, ActionType.Outfit, 1.25f, inTrackable: false, inUnique: true, inInterruptible: false));

                        if (Actor.View.TryAction(inPlayAnimation ? ActionType.EquipOutfit : ActionType.Instant, token, inPlayAnimation ? () => Actor.UnloadObject(inLocation, inPlayAnimation) : delegate
                        {
                            Actor.UnloadObject(inLocation, inPlayAnimation);
                            Actor.View.ActionToken(token);
                        }))
                        {

                        }

                        // The flag is cleared when the largest slot count among outfit-tab items
                        // with enumerated ID 65 is exactly 4. The sail-cloth check below uses ID
                        // 66 and count 5.
                        if (inLocation == EquipLocationType.Bag && FindOutfitMaxSlotWithList(65) == 4)
                            HasBeenGivenSoul2nd = false; //Resets the second ability unlock check from simple load. Check CharacterData for this flag's description
                        if (inLocation == EquipLocationType.SailCloth && FindOutfitMaxSlotWithList(66) == 5)
                            HasBeenGivenSoul4th = false; //Resets the fourth ability unlock check from simple load. Check CharacterData for this flag's description

                        //Resets mana attribute to 0 if you turned off the static jab ability. Check CharacterData/Code for high-level details
                        if (_actor != null && Math.Abs(_actor.FindStateAttribute(ActionAttributeType.Mana).Value) > 0)
                        {
                            var outfit = Actor.CurrentActorData.EquippedOutfitFeet;
                            if (outfit == null)
                                _actor.FindStateAttribute(ActionAttributeType.Mana).ZeroMana();
                            else
                            {
                                var hasResonateGreave = (int)GameData.EnumerateItem(outfit.Id) == (int)ItemsID.PowerGreavesThree;
                                if (!hasResonateGreave)
                                    _actor.FindStateAttribute(ActionAttributeType.Mana).ZeroMana();
                            }
                        }

                        return;
                    }
            }
        }

        /// <summary>
        /// Outfit has its own status-based rule and returns from it. For Resource, arrow stacks may
        /// first be trimmed. Every tab except Outfit then counts as full when Capacity equals
        /// Count.
        /// </summary>
        public bool IsSlotAvaliable(InventoryTabType inTab, ItemData inData = null)
        {
            if (inTab == InventoryTabType.Outfit)
            {
                // Zero or negative outfit slots reject everything.
                if (_outfitSlots <= 0) return false;

                // A null item is checked as Recipe_Intact. The first outfit slot is read
                // unconditionally, so the Outfit tab needs at least one slot, which NewGame adds.
                int status = inData == null ? (int)ManufactureStarStatusType.Recipe_Intact : (int)inData.Status;
                int lowest = Convert.ToInt32(_inventory[(int)InventoryTabType.Outfit][0].ObjectData.Status);
                
                // When both the incoming status and the first slot's status equal
                // DefaultOutfitInitCount, there is no room.
                if (status == TalneRexConstants.DefaultOutfitInitCount && lowest == TalneRexConstants.DefaultOutfitInitCount)
                {
                    return false;
                }

                // Despite its name, lowest ends up holding the highest status in the tab, because
                // the loop keeps any larger value.
                for (int i = 0; i < _inventory[(int)InventoryTabType.Outfit].Count; i++)
                {
                    int comparison = Convert.ToInt32(_inventory[(int)InventoryTabType.Outfit][i].ObjectData.Status);
                    
                    if (comparison > lowest)
                        lowest = comparison;
                }

                // The highest status sets a minimum slot count of 12, 24 or 48. The starting 48
                // slots pass all three.
                switch (lowest)
                {
                    case TalneRexConstants.DefaultOutfitInitCount:
                        {
                            if (_outfitSlots < 12) return false;
                            break;
                        }
                    case TalneRexConstants.DefaultOutfitIncrement:
                        {
                            if (_outfitSlots < 24) return false;
                            break;
                        }
                    case TalneRexConstants.DefaultOutfitIncrement * 2:
                        {
                            if (_outfitSlots < 48) return false;
                            break;
                        }
                }

                // Accepts items whose status does not exceed the highest status already present.
                // Example: highest 2 accepts status 1 or 2 but not 3.
                return status <= lowest;
            }

            if (inTab == InventoryTabType.Resource)
            {
                // Arrow trimming runs only when projectile slots are zero or negative. Any arrow
                // stack found first unequips the linked range weapon.
                if (_projectileSlots <= 0)
                {
                    for (int i = 0; i < _inventory[(int)InventoryTabType.Resource].Count; i++)
                    {
                        if (_inventory[(int)InventoryTabType.Resource][i].ObjectData.Id == TalneRexConstants.ArrowDataID) // Bolt Whittle Number
                        {
                            if (_linkedRange != null)
                                UnequipLinkedRange(); // Crashes from the ranged weapon trying to pull from an index that doesn't exist, ends up with infinite arrows. Unequipping stops this.

                            // Example: 0 projectile slots and Resource capacity 20 give a space of
                            // 20. An arrow stack of 25 is 5 over, and with a max stack above 5 the
                            // count becomes 20. Excess of 0, or of at least the max stack, is left
                            // alone.
                            int projectileSpace = _projectileSlots * TalneRexConstants.DefaultSlotCount + _inventory[(int)InventoryTabType.Resource].Capacity;
                            int arrowDiv = _inventory[(int)InventoryTabType.Resource][i].ObjectData.Count - projectileSpace;
                            int maxArrows = TalneRexExtension.CurrentMaxStack(1, _inventory[(int)InventoryTabType.Resource][i].ObjectData.Id);

                            if (arrowDiv < maxArrows && arrowDiv > 0)
                                _inventory[(int)InventoryTabType.Resource][i].ObjectData.Count -= arrowDiv;
                        }
                    }
                }
            }

            // Count reaching Capacity means full. This relies on the capacity chosen when the list
            // was built not yet having grown.
            if (_inventory[(int)inTab].Capacity == _inventory[(int)inTab].Count)
            {
                return false;
            }

            return true;
        }

        public void UnequipWeapons(bool inPlayAnimation = false)
        {
            // All three weapon locations are unequipped, and their links are kept because
            // removeLink is false.
            Unequip(EquipLocationType.Melee, false, inPlayAnimation);
            Unequip(EquipLocationType.Range, false, inPlayAnimation);
            Unequip(EquipLocationType.GrapplingHook, false, inPlayAnimation);
        }

        public bool HasQuest(string inQuestID)
        {
            return _quests.Contains(inQuestID);
        }

        public void AddQuest(string inQuestID, bool inRevealInMap)
        {
            // Adding a quest the player already has does nothing, so the reveal step also runs
            // only once per quest.
            if (_quests.Contains(inQuestID)) return;

            _quests.Add(inQuestID);

            if ( inRevealInMap)
            {
                // Hide the fog of war
                string questZone = QuestManager.Instance.FindQuestZone(inQuestID);
                // The fog mask is disabled only when the quest has a zone.
                if ( questZone != null )
                    MapController.Instance.EnableFoWMask(questZone, false);
            }
        }

        /// <summary>
        /// The maximum size has a different source per tab: Resource uses list capacity, Material
        /// and Quest use current counts, weapon and outfit tabs use slot fields, and other tabs use
        /// their current length.
        /// </summary>
        public int TabMaxCount(InventoryTabType inTab)
        {
            switch (inTab)
            {
                case InventoryTabType.Resource:
                    return _inventory[(int)inTab].Capacity;
                case InventoryTabType.Material:
                    return _craftMaterialTab.Count;
                case InventoryTabType.Melee:
                    return _meleeSlots;
                case InventoryTabType.Range:
                    return _rangeSlots;
                case InventoryTabType.GrapplingHook:
                    return _grapplingHookSlots;
                case InventoryTabType.Consumable:
                    return _consumableSlots;
                case InventoryTabType.Outfit:
                    return _outfitSlots;
                case InventoryTabType.Quest:
                    return _quests.Count;
                case InventoryTabType.Projectile:
                    return _projectileSlots;
                default:
                    return _inventory[(int)inTab].Count;
            }
        }
        public ItemSave[] SaveTab(List<InventorySlot> inTab)
        {
            // An empty tab returns the shared EmptySave value instead of a new array.
            if (inTab.Count == 0)
                return TalneRexConstants.EmptySave;

            ItemSave[] save = new ItemSave[inTab.Count];

            for (int i = 0; i < save.Length; i++)
            {
                InventorySlot slot = inTab[i];
                // A null slot is written as NullSave at its index, which keeps the positions of
                // the other items.
                save[i] = slot == null ? TalneRexConstants.NullSave : slot.SaveData();
            }

            return save;
        }

        public void LoadTab(InventoryTabType inTab, StaticDataType insdType, ItemSave[] inSaveTab)
        {
            // A null or empty save leaves the tab as it is instead of clearing it.
            if (inSaveTab == null || inSaveTab.Length <= 0) return;

            _inventory[(int)inTab].Clear();

            for (int i = 0; i < inSaveTab.Length; i++)
            {
                if (inSaveTab[i] == null)
                {
                    _inventory[(int)inTab].Add(null); // To keep track of empty spaces and where saved items were placed in the player's inventory
                    continue;
                }

                // Each item is created from its DataID entry, loaded and wrapped in a new slot, in
                // saved order.
                ItemData itemObject = GameData.CreateItem(inSaveTab[i][SaveKeys.DataID]).Load(inSaveTab[i]);
                                _inventory[(int)inTab].Add(new InventorySlot().Load(itemObject));
            }
        }

        public int FindIndex(List<InventorySlot> inTab, ItemData inData)
        {
            for (int i = 0; i < inTab.Count; i++)
            {
                // Items are compared by reference, so the first slot holding that exact object
                // wins. No match returns InvalidIndex.
                if (inTab[i].ObjectData == inData)
                {
                    return i;
                }
            }

            return InvalidIndex;
        }

        public InventorySlot FindSlotWithLeastCount(List<InventorySlot> inTab, SRItem inItemRecord, InventorySlot inIgnore)
        {
            int count = int.MaxValue;
            InventorySlot target = null;

            for (int i = 0; i < inTab.Count; i++)
            {
                InventorySlot slot = inTab[i];

                // Skips the ignored slot, full stacks and slots of a different record. Example:
                // counts 5, 2, 2 with a stack size of 10 return the first slot with 2, because
                // only a strictly smaller count replaces the target.
                if (slot == inIgnore || slot.ObjectData.Count >= inItemRecord.StackCount ||
                    slot.ObjectData.SDRecord == null || slot.ObjectData.SDRecord.id != inItemRecord.id)
                    continue;

                if (count > slot.ObjectData.Count)
                {
                    count = slot.ObjectData.Count;
                    target = slot;
                }
            }

            // Null when no slot has room for the item.
            return target;
        }
        #endregion

        #region PRIVATE METHODS
        // The linked weapons and the linked projectile stay in the inventory even when used up.
        bool IsLinked(ItemData inData)
        {
            // A null item is never linked. The links are compared by reference, and the projectile
            // link counts only when its slot holds this item.
            return inData != null && (inData == _linkedMelee || inData == _linkedRange || inData == _linkedGrapplingHook ||
                (_linkedProjectileSlot != null && _linkedProjectileSlot.ObjectData == inData));
        }

        void UnequipLinkedRange()
        {
            // Unequips the range weapon without animation and clears its link.
            Unequip(EquipLocationType.Range, true);
        }

        // The most slots an outfit of that kind in the outfit tab gives.
        int FindOutfitMaxSlotWithList(int inDataID)
        {
            int max = 0;
            foreach (InventorySlot slot in _inventory[(int)InventoryTabType.Outfit])
            {
                // Null slots, non-outfit data and outfits without an Item are skipped. If nothing
                // matches, the result is 0.
                if (slot != null && slot.ObjectData is OutfitData outfit && outfit.Item != null && (int)GameData.EnumerateItem(outfit.Id) == inDataID)
                    max = Mathf.Max(max, outfit.Item.InventorySlotCount);
            }
            return max;
        }
        #endregion

        /// <summary>
        /// Holds all options for how the player's save should be handled.
        /// </summary>
        public enum SaveOption
        {
            Feedback,           // Will simulate the game by saving the player to the feedback scene on the next load.
            UseCurrentLocation, // Uses the player's current location data to save their location.
            SaveWithoutPlayerAction, // Saves while the player is in an action that ends the player: where the player stands is not kept.
            UseCurrentPosition  // Uses the player's actor position and rotation instead of the stored location save position.
        }
    }
}
