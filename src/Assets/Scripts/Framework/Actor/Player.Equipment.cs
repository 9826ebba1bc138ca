/*
 * Keeps the player's inventory, quests and equipment state, and moves items between the player's
 * data and models on the bones. A weapon switch goes TweenWeaponSwitch → HoldLinkedWeapon: the
 * item linked for the chosen kind is either equipped through the data or made the hand model
 * again. LoadObject unloads whatever the location holds, records the new data at once, and spawns
 * the model from a pool asynchronously. HoldItem then parents the model and, a frame later, runs
 * the enter-equipped hooks. UnloadObject clears the data, runs the exit hooks and despawns the
 * model. itemModel and CharacterEquipment.itemsEquipped are shared by these paths, and a bag
 * change recomputes the consumable slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalneRex.Data;
using TalneRex.Mechanism.Inventory.General;
using UnityEngine;

// What the player carries and holds: the inventory, the weapon in hand and the gear's models on the bones.
public partial class Player
{
    [Serializable]
    public class Pickable
    {
        public Transform placement;
        [Tooltip("Resources path of the model of the item held")]
        public string equipResource;
        public ItemType type;
    }

    /// <summary>
    /// The held item's data and a hit event that gear listens to.
    /// </summary>
    [Serializable]
    public class EquippedGear
    {
        [Tooltip("The collision of the gear worn")]
        public GameObject collide;
        [Tooltip("The data of the item held")]
        public ItemData itemData;
        [Tooltip("How grown the resource held is, 0 when fully grown")]
        public int resourceGrowthState;
        /// <summary>
        /// Raised only through OnPostGetHit; with no subscribers the null-conditional call does
        /// nothing.
        /// </summary>
        public event Action<Player> onPostGetHit;

        public ItemData GetItemData()
        {
            return itemData;
        }

        // After the player is hit (or a parry passive changes), for the gear's listeners.
        public void OnPostGetHit(Player inPlayer)
        {
            onPostGetHit?.Invoke(inPlayer);
        }
    }

    [Serializable]
    public class PlayerInventory
    {
        /// <summary>
        /// Set by AwakeEquipment and Load; while it is null the inventory methods return early or
        /// give an empty list.
        /// </summary>
        public Player _owner;
        public Pickable pickable = new Pickable();
        public EquippedGear equipped = new EquippedGear();
        public bool hasSailCloth;
        public bool hasWhittledTool;
        [Tooltip("The selected item of each inventory tab")]
        public int[] activeItemList = new int[Enum.GetValues(typeof(InventoryTabType)).Length];

        // Takes the item of the request's location off the player.
        public void HandleWeaponRequest(WeaponRequest inRequest)
        {
            // Unloads without the unequip animation; a null owner or request is ignored.
            if (_owner != null && inRequest != null)
                _owner.UnloadObject(inRequest.location, false);
        }

        // The consumable slots: those without a bag, the worn bag's, and the passives' bag slots.
        public void CalculateMaxSlots()
        {
            PlayerData data = _owner != null ? _owner.PlayerData : null;
            if (data == null)
                return;
            Outfit bag = data.EquippedBag != null ? data.EquippedBag.Item : null;
            // Without a passive system no passive slots are added; bagSlots is cast to int before
            // summing.
            int passiveSlots = data.PassiveSystem != null ? (int)data.PassiveSystem.bagSlots : 0;
            // Example: a bag with InventorySlotCount 4 and 2 passive bag slots gives
            // ConsumableSlotsWithoutBag + 6; with no bag and no passives it is
            // ConsumableSlotsWithoutBag alone.
            data.ConsumableSlots = PlayerData.ConsumableSlotsWithoutBag + (bag != null ? bag.InventorySlotCount : 0) + passiveSlots;
        }

        public List<InventorySlot> GetItemsInACategory(InventoryTabType inTab)
        {
            PlayerData data = _owner != null ? _owner.PlayerData : null;
            // An out-of-range tab or a missing inventory gives a fresh empty list, so anything
            // added to it is lost; otherwise the data's own list is returned and callers edit the
            // real inventory.
            if (data == null || data._inventory == null || (int)inTab < 0 || (int)inTab >= data._inventory.Length || data._inventory[(int)inTab] == null)
                return new List<InventorySlot>();
            return data._inventory[(int)inTab];
        }

        // Takes one item of that id out of the inventory, from the first slot holding it, and consumes it; false when none is held.
        public bool UseInventoryItem(string inItemID)
        {
            // Tabs are searched in enum order and slots in list order, so the first matching slot
            // wins even when later slots hold the same id.
            foreach (InventoryTabType tab in Enum.GetValues(typeof(InventoryTabType)))
            {
                foreach (InventorySlot slot in GetItemsInACategory(tab))
                {
                    if (slot.item != null && slot.item.Id == inItemID)
                    {
                        // The last entry of the slot is taken, and it is removed from the slot
                        // before Consume runs.
                        ItemData used = slot.GetItemData(slot.Count - 1);
                        slot.RemoveItemData(slot.Count - 1);
                        used.Consume();
                        return true;
                    }
                }
            }
            return false;
        }
    }

    [Serializable]
    public class QuestHandler
    {
        // The quest the player is on: the one taken last.
        [Serializable]
        public class QuestProgress
        {
            public SRQuest currentQuest;
        }

        public List<SRQuest> quests = new List<SRQuest>();
        public QuestProgress progress = new QuestProgress();
        public event Action<SRQuest, object> onQuestAdded;

        public void AddQuest(SRQuest inQuest, object inSource)
        {
            // A null quest or one already in the list is ignored, so the event fires at most once
            // per quest.
            if (inQuest == null || quests.Contains(inQuest))
                return;
            quests.Add(inQuest);
            // The newest quest becomes current even if another was in progress.
            progress.currentQuest = inQuest;
            // Fired after the list and progress are updated, so listeners already see the quest as
            // current.
            onQuestAdded?.Invoke(inQuest, inSource);
        }
    }

    [Serializable]
    public class CharacterEquipmentModel
    {
        /// <summary>
        /// Indexed by (int)EquipLocationType in HoldItem and HoldLinkedWeapon, so every location
        /// used there must have a value below 8.
        /// </summary>
        public Item[] itemsEquipped = new Item[8];
    }

    [Serializable]
    public class OutfitPath
    {
        public string path;
    }

    [Serializable]
    public class SkinResources
    {
        public OutfitPath naked = new OutfitPath();
    }

    [Serializable]
    public class RagdollCamera
    {
        public bool deathRagdollMode;
    }

    [Serializable]
    public class FireConfig
    {
        public float firingTimer;
    }

    [Serializable]
    public class AttackState
    {
        public FireConfig fireConfig = new FireConfig();
        public int _currentlyEquipedWeapon = -1;
    }

    [Serializable]
    public class SwitchPoint
    {
        public PullSwitch currPlayerPullSwitch;
    }

    [Header("Equipment")]
    public PlayerInventory inventory = new PlayerInventory();
    public QuestHandler questHandler = new QuestHandler();
    public CharacterEquipmentModel CharacterEquipment = new CharacterEquipmentModel();
    public SkinResources resources = new SkinResources();
    public RagdollCamera camera = new RagdollCamera();
    public AttackState playerAttackV2 = new AttackState();
    public SwitchPoint grabSwitchPoint = new SwitchPoint();
    public ItemData hasWeapon;
    /// <summary>
    /// The model in hand: set by AttachItemModel, HoldItem and HoldLinkedWeapon, and cleared by
    /// UnloadObject when it is the item despawned.
    /// </summary>
    public GameObject itemModel;
    public Transform carryBone;
    public Transform weaponBone;
    public EffectorAction transformAction;
    public EffectorAction defaultTransformAction;
    public PlayerAttackEquipment currentAttackEquipment;
    [Tooltip("Seconds the weapon switch takes")]
    public float weaponSwitchTime = 0.25f;
    public bool ragdoll;
    public bool _twoHanded;
    /// <summary>
    /// First in, first out, so pickups play in the order they were pushed.
    /// </summary>
    public Queue<ItemData> _pickupQueue = new Queue<ItemData>();

    public Vector3 currentVelocity
    {
        get
        {
            Rigidbody body = GetComponent<Rigidbody>();
            // Uses the rigidbody's velocity when there is one, otherwise the player's own velocity
            // field (which DoJump sets); the component is looked up on each read.
            return body != null ? body.velocity : velocity;
        }
    }

    public Vector3 currentAngularVelocity
    {
        get
        {
            Rigidbody body = GetComponent<Rigidbody>();
            // Zero when the player has no rigidbody.
            return body != null ? body.angularVelocity : Vector3.zero;
        }
    }

    /// <summary>
    /// True only in the Dash state.
    /// </summary>
    public bool isDodging { get { return state.current == PlayerStateType.Dash; } }

    public PlayerData CurrentActorData { get { return PlayerData; } }

    partial void AwakeEquipment()
    {
        // Must run before the inventory methods are used, as they depend on the owner.
        inventory._owner = this;
        _controls = ControlsCache.Instance.Find("GameSetting");
        // The default action is used only when no transformAction was assigned.
        if (transformAction == null)
            transformAction = defaultTransformAction;
    }

    // Queues the item for the pickup animation.
    public void PushPickupItem(ItemData inItem)
    {
        if (inItem != null)
            _pickupQueue.Enqueue(inItem);
    }

    // Loads the weapon model and puts it in the hand after the delay; it despawns after the despawn time when above 0.
    public IEnumerator EquipWeapon(string inResource, float inDelay, float inDespawnSeconds, bool inPlayAnimation)
    {
        // With a delay of 0 or less, the model is attached on the coroutine's first step, in the
        // same frame it starts.
        if (inDelay > 0f)
            yield return new WaitForSeconds(inDelay);
        _twoHanded = false;
        // Falls back to carryBone when there is no weapon bone; AttachItemModel falls back to the
        // player's transform.
        AttachItemModel(inResource, weaponBone != null ? weaponBone : carryBone);
        if (inPlayAnimation && m_animator != null)
            m_animator.SetTrigger("EquipWeapon");
        // Nothing is scheduled when the resource failed to load, since itemModel is then null.
        if (inDespawnSeconds > 0f && itemModel != null)
            Destroy(itemModel, inDespawnSeconds);
    }

    public IEnumerator EquipTwohandedWeapon(string inResource, bool inPlayAnimation)
    {
        // Always waits one frame before attaching.
        yield return null;
        _twoHanded = true;
        AttachItemModel(inResource, weaponBone != null ? weaponBone : carryBone);
        if (inPlayAnimation && m_animator != null)
            m_animator.SetTrigger("EquipTwohandedWeapon");
    }

    void AttachItemModel(string inResource, Transform inBone)
    {
        // The previous model is destroyed unless it is an Item recorded in itemsEquipped; those
        // pool-spawned items are left for UnloadObject to despawn.
        if (itemModel != null && (itemModel.GetComponent<Item>() == null || Array.IndexOf(CharacterEquipment.itemsEquipped, itemModel.GetComponent<Item>()) < 0))
            Destroy(itemModel);
        // Cleared even when not destroyed, so an equipped item stops counting as the hand model.
        itemModel = null;
        // An empty path or a prefab that fails to load leaves the hand empty.
        if (string.IsNullOrEmpty(inResource))
            return;
        GameObject prefab = Resources.Load<GameObject>(inResource);
        if (prefab == null)
            return;
        // Parented with a zeroed local pose so the model sits exactly on the bone's pivot.
        itemModel = Instantiate(prefab, inBone != null ? inBone : transform);
        itemModel.transform.localPosition = Vector3.zero;
        itemModel.transform.localRotation = Quaternion.identity;
    }

    // Switches the held weapon to the one linked for that kind and gives the attack a short delay before it may fire.
    public void TweenWeaponSwitch(PlayerAttackEquipment inEquipment)
    {
        currentAttackEquipment = inEquipment;
        // Example: a timer of 0.1 becomes 0.25 with the default switch time, while 0.4 stays 0.4;
        // a switch never shortens a delay already running.
        playerAttackV2.fireConfig.firingTimer = Mathf.Max(playerAttackV2.fireConfig.firingTimer, weaponSwitchTime);
        if (m_animator != null)
            m_animator.SetInteger("AttackEquipment", (int)inEquipment);
        HoldLinkedWeapon();
    }

    // The weapon linked for the attack equipment chosen goes in hand: equipped through the player's data, or taken up
    // again when it already is.
    void HoldLinkedWeapon()
    {
        PlayerData data = PlayerData;
        if (data == null)
            return;
        // THROWING_WEAPON, or any other value that is neither MELEE nor BOW, maps to the grappling
        // hook location.
        EquipLocationType location = currentAttackEquipment == PlayerAttackEquipment.MELEE ? EquipLocationType.Melee
            : currentAttackEquipment == PlayerAttackEquipment.BOW ? EquipLocationType.Range : EquipLocationType.GrapplingHook;
        // The cast gives the conditional branches a common type.
        ItemData linked = location == EquipLocationType.Melee ? data.LinkedMelee
            : location == EquipLocationType.Range ? (ItemData)data.LinkedRange : data.LinkedGrapplingHook;
        if (linked == null)
            return;
        // Compared by reference: a different item is equipped through the data. When the linked
        // one is already equipped, its spawned model becomes the hand model again, undoing
        // AttachItemModel's clearing.
        if (DataHandler.Instance.GetEquippedData(location) != linked)
            data.Equip(linked, location, false);
        else if (linked.Item != null && linked.Item == CharacterEquipment.itemsEquipped[(int)location])
            itemModel = linked.Item.gameObject;
    }

    // The weapon selected in the tab (its activeItemList entry, as the hot swap records it) becomes the one linked for
    // its kind, and is switched to.
    public void SwitchToSelectedWeapon(InventoryTabType inTab)
    {
        List<InventorySlot> slots = inventory.GetItemsInACategory(inTab);
        int selected = inventory.activeItemList[(int)inTab];
        // An index at or past the end of the list gives no item.
        ItemData chosen = selected < slots.Count && slots[selected] != null ? slots[selected].ObjectData : null;
        // When the choice is null or not weapon data, no link changes, but the switch below still
        // runs.
        if (chosen is MeleeData melee)
            PlayerData.LinkedMelee = melee;
        else if (chosen is RangeData range)
            PlayerData.LinkedRange = range;
        else if (chosen is GrapplingHookData hook)
            PlayerData.LinkedGrapplingHook = hook;
        TweenWeaponSwitch(AttackEquipmentOf(inTab));
    }

    // The kind of attack equipment that a weapon tab holds.
    public static PlayerAttackEquipment AttackEquipmentOf(InventoryTabType inTab)
    {
        // Example: the Range tab gives BOW, which HoldLinkedWeapon maps to the Range location;
        // every tab other than Melee and Range gives THROWING_WEAPON.
        return inTab == InventoryTabType.Melee ? PlayerAttackEquipment.MELEE
            : inTab == InventoryTabType.Range ? PlayerAttackEquipment.BOW : PlayerAttackEquipment.THROWING_WEAPON;
    }

    // Makes this the player the game runs with.
    public bool Load()
    {
        // Also sets the owner, so inventory calls work even if Awake has not run.
        _instance = this;
        inventory._owner = this;
        return true;
    }

    public void Unload(bool inSave, bool inDestroy)
    {
        // inSave is not used; the object is destroyed only when inDestroy is set.
        if (inDestroy && gameObject != null)
            Destroy(gameObject);
    }

    // Puts the item on the player for its location: the player's data records it as equipped, its model is loaded and
    // shown where the player holds or wears it (the ragdoll wears an outfit too), then the data and the item set themselves up.
    public void LoadObject(ItemData inOutfit, EquipLocationType inLocation, bool inPlayAnimation)
    {
        // The previous item at the location is unloaded first, without its animation.
        if (DataHandler.Instance.GetEquippedData(inLocation) != null)
            UnloadObject(inLocation, false);
        // The data is recorded before the model exists, so GetEquippedData reports the new item at
        // once, while the model arrives later through the callback.
        SetEquippedData(inLocation, inOutfit);
        CommonAsync.LoadAsync<Item>(inOutfit.prefab, this, (pool, prefab) =>
        {
            Item item = pool.Spawn(prefab.transform).GetComponent<Item>();
            item.ResetData(inOutfit);
            inOutfit.ResetItem(item);
            StartCoroutine(HoldItem(inOutfit, item, inLocation));
        });
        // The ragdoll receives only the resource path, and WearOnRagdoll acts only on body, hands,
        // feet and bag.
        if (ragdollController != null)
            WearOnRagdoll(inOutfit.prefab, inLocation);
        // The trigger name joins the location's enum name, for example "EquipMelee".
        if (inPlayAnimation && m_animator != null)
            m_animator.SetTrigger("Equip" + inLocation);
    }

    public void UnloadObject(EquipLocationType inLocation, bool inPlayAnimation)
    {
        ItemData data = DataHandler.Instance.GetEquippedData(inLocation) as ItemData;
        // Passing null clears the data's slot for this location.
        SetEquippedData(inLocation, null);
        if (data != null)
        {
            data.OnExitEquipped();
            if (data.Item != null)
            {
                ((InteractableItem)data.Item).OnExitEquipped();
                if (itemModel == data.Item.gameObject)
                    itemModel = null;
                // Returned to the Spawnables pool that LoadObject's models come from.
                PathologicalGames.PoolManager.Pools[PoolNames.PoolManagerPoolNames.Spawnables.ToString()].Despawn(data.Item.transform);
            }
        }
        if (inLocation == EquipLocationType.Bag)
            inventory.CalculateMaxSlots();
        if (inPlayAnimation && m_animator != null)
            m_animator.SetTrigger("Unequip" + inLocation);
    }

    // The item's model where it is held or worn; once it has started, the data and the item set themselves up.
    IEnumerator HoldItem(ItemData inData, Item inItem, EquipLocationType inLocation)
    {
        Transform bone = EquipBone(inLocation);
        // worldPositionStays is false, and the pose is zeroed so the item sits on the bone.
        inItem.transform.SetParent(bone != null ? bone : transform, false);
        inItem.transform.localPosition = Vector3.zero;
        inItem.transform.localRotation = Quaternion.identity;
        inItem.gameObject.SetActive(true);
        // Only weapon locations become the hand model and are recorded in itemsEquipped.
        if (inLocation == EquipLocationType.Melee || inLocation == EquipLocationType.Range || inLocation == EquipLocationType.GrapplingHook)
        {
            itemModel = inItem.gameObject;
            CharacterEquipment.itemsEquipped[(int)inLocation] = inItem;
        }
        yield return null;
        inData.OnEnterEquipped();
        ((InteractableItem)inItem).OnEnterEquipped();
        // Recounted after the bag's enter hooks, one frame after the bag was recorded.
        if (inLocation == EquipLocationType.Bag)
            inventory.CalculateMaxSlots();
    }

    // Where the player holds or wears the item of that location.
    Transform EquipBone(EquipLocationType inLocation)
    {
        // Weapons go to weaponBone, the bag to bagAttach, and everything else to the player's
        // transform; HoldItem also uses the transform when the bone is null.
        switch (inLocation)
        {
            case EquipLocationType.Melee:
            case EquipLocationType.Range:
            case EquipLocationType.GrapplingHook:
                return weaponBone;
            case EquipLocationType.Bag:
                return bagAttach;
            default:
                return transform;
        }
    }

    /// <summary>
    /// Each cast throws if the data does not match the location's type; null always passes, which
    /// is how a slot is cleared. Locations not listed are ignored.
    /// </summary>
    void SetEquippedData(EquipLocationType inLocation, ItemData inData)
    {
        PlayerData data = PlayerData;
        switch (inLocation)
        {
            case EquipLocationType.Melee: data._equippedMelee = (MeleeData)inData; break;
            case EquipLocationType.Range: data._equippedRange = (RangeData)inData; break;
            case EquipLocationType.GrapplingHook: data._equippedGrapplingHook = (GrapplingHookData)inData; break;
            case EquipLocationType.OutfitBody: data._equippedOutfitBody = (OutfitData)inData; break;
            case EquipLocationType.OutfitHands: data._equippedOutfitHands = (OutfitData)inData; break;
            case EquipLocationType.OutfitFeet: data._equippedOutfitFeet = (OutfitData)inData; break;
            case EquipLocationType.SailCloth: data._equippedSailCloth = (OutfitData)inData; break;
            case EquipLocationType.Bag: data._equippedBag = (OutfitData)inData; break;
        }
    }

    void WearOnRagdoll(string inResourcePath, EquipLocationType inLocation)
    {
        switch (inLocation)
        {
            case EquipLocationType.OutfitBody: ragdollController.EquipBody(inResourcePath, false); break;
            case EquipLocationType.OutfitHands: ragdollController.EquipHands(inResourcePath, false); break;
            case EquipLocationType.OutfitFeet: ragdollController.EquipFeet(inResourcePath, false); break;
            case EquipLocationType.Bag: ragdollController.EquipBag(inResourcePath, false); break;
        }
    }
}

/// <summary>
/// The order sets the animator integer in TweenWeaponSwitch and the location chosen in
/// HoldLinkedWeapon.
/// </summary>
public enum PlayerAttackEquipment
{
    MELEE,
    BOW,
    THROWING_WEAPON
}
