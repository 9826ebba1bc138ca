/*
 * Runs a chest that the player opens by spending one of its needed items. Awake builds the save
 * key from the static ID and the chest's position, and sets the glow from the saved opened flag.
 * StartInteract adds a quest, plays the start animation and FX, and switches objects to their
 * start flags. InteractCallback does the actual opening: it checks the chest can be used, consumes
 * the item, gives totems and loot, plays the opened state and records the chest as opened. A chest
 * with valid linked data opens once for the whole game; one without it raises the difficulty each
 * time it is opened.
 */
using System;
using System.Collections.Generic;
using TalneRex.Data;
using DarkTonic.MasterAudio;
using TalneRex.Manager;
using TalneRex.Objects;
using PoolNames;
using UnityEngine;


public class Chest : InteractableItem
{
    [Header("Chest Settings")]
    [Tooltip("What item we need to start this then we can interact. We will use the first one as the minimum requirement")]
    public string[] itemNeed;
    
    [Tooltip("None means this is just regular chest and it can respawn. Otherwise link the data to become unique chest. Unique chest can open once for the whole game.")]
    public LinkBool                            linkDataOpen;
    
    [Tooltip("Which quest you get when you interact with this. The ID is in google sheet Quest tab.")]
    public string                              questID;
    
    [Tooltip("The spawn loot table after we interact with this chest")]
    public SRSpawner spawner;
    
    [Tooltip("The items drop in this lcoation or the chest")]
    public Transform                           spawnLocation;
    
    [Tooltip("How many totem this chest give to player")]
    public int                                 totemCount;
    
    [Tooltip("The status of each object in different state")]
    public          ActiveStatus[]  objectActivation;
    [Tooltip("The detail of animation and FX spawn when this chest is not yet interacted")]
    public          StateDetail     initState;
    [Tooltip("The detail of animation and FX spawn when we starting interact with this chest")]
    public          StateDetail     startInteractState;
    [Tooltip("The detail of animation and FX spawn after this chest is interacted")]
    public          StateDetail     interactState;
    [Tooltip("Where we want to spawn FX at, null means we will just use the chest transform")]
    public          Transform       fxSpawnLocation;
    
    [Tooltip("What glows while the chest is not yet opened")]
    public GameObject glow;

    public Animator _animator;
    public string uniqueID;

    public SRChest _sdRecord;
    public AddressableCount<Sprite> _itemNeedSprite;

    public ChestData _data;

    /// <summary>
    /// Returns the cached data if it exists. Otherwise it casts base.Data to ChestData and falls
    /// back to a new ChestData when the cast gives null, so Data never returns null.
    /// </summary>
    public ChestData Data => _data != null ? _data : _data = (base.Data as ChestData) ?? new ChestData();
    public override InteractType InteractType => InteractType.Chest;
    
    public override Sprite InteractIcon => _itemNeedSprite != null
        ? _itemNeedSprite.resource
        : null;

    /// <summary>
    /// Shows "Opened" after interaction, otherwise "Open with " followed by the first needed item's
    /// id; that id part is empty when there is no needed item.
    /// </summary>
    public override string CanInteract  => Data.interacted            ? "Opened"          : $"Open with {ItemNeedReference?.id}";

    // The record of the first needed item, the minimum requirement.
    public SRItem ItemNeedReference => itemNeed != null && itemNeed.Length > 0 ? StaticDataManager.GetItemData<SRItem>(itemNeed[0]) : null;
    
    // A unique chest, once opened (its linked data set), can't be used again.
    public bool CanUse => linkDataOpen.IsValid == false || linkDataOpen.Value == false;

    /// <summary>
    /// Reads and writes Data.interacted. Setting it to true also deletes the local save entry under
    /// uniqueID, so UpdateID must already have run.
    /// </summary>
    public override bool IsInteracted
    {
        get => Data.interacted;
        set{
                Data.interacted = value;
                
                if(value)
                    LocalSaveManager.DeleteData(uniqueID);
        }
    }

    public override void Awake()
    {
        base.Awake();

        // The glow reflects whatever opened state Data holds when Awake runs.
        UpdateID();
        UpdateGlow();

        // The animator may be null; StateDetail.Active skips the animation in that case.
        _animator = GetComponentInChildren<Animator>();
    }

    // Each placed chest is told apart by its static data ID and its place.
    public void UpdateID()
    {
        // The position's text form is appended to the static ID, so two chests that share a static
        // ID but stand in different places get different keys.
        uniqueID = staticDataID + transform.position;
    }

    // The glow shows while the chest is not yet opened.
    public void UpdateGlow()
    {
        if (glow != null)
            glow.SetActive(IsInteracted == false);
    }

    public void SpriteLoaded(AddressableCount<Sprite> inAddressableCount) => _itemNeedSprite = inAddressableCount;

    public override void ProcessStaticID()
    {
        base.ProcessStaticID();
        
        _sdRecord = StaticDataManager.GetItemData<SRChest>(staticDataID);
        
        // Null when itemNeed is empty, which leaves InteractIcon null.
        _itemNeedSprite = ItemNeedReference?.icon;
    }

    public override void ResetData(ObjectData inData)
    {
        base.ResetData(inData);

        // Clearing the cache makes the next Data read re-cast the new base data.
        _data = default;
    }

    /// <summary>
    /// An empty override, so the base class Start does not run for chests.
    /// </summary>
    public override void Start()
    {
        
    }

    public override void OnDestroy()
    {
        _itemNeedSprite = null;

        base.OnDestroy();
    }

    /// <summary>
    /// Always returns true. It checks neither CanUse nor the needed item; InteractCallback makes
    /// those checks.
    /// </summary>
    public override bool StartInteract(Player inActivator)
    {
        if (string.IsNullOrWhiteSpace(questID) == false)
        {
            SRQuest quest = StaticDataManager.GetItemData<SRQuest>(questID);
            Player.Instance.questHandler.AddQuest(quest, this);
        }
        
        // FX spawn at fxSpawnLocation when it is set, otherwise at the chest itself.
        startInteractState.Active(_animator, fxSpawnLocation != null ? fxSpawnLocation : transform);

        for (int i = 0; i < objectActivation.Length; i++)
            objectActivation[i].gameObject.SetActive(objectActivation[i].startInteractActive);
        
        Achievement_QuestHandler.Loot();
        return true;
    }

    public override bool InteractCallback(Player inActivator)
    {
        // Rejects a unique chest whose link is already set, and any chest already opened this
        // session.
        if (CanUse == false || IsInteracted )
            return false;
        
        // The needed item is looked up in the singleton player's inventory, but it is removed from
        // the activator's inventory.
        ItemData item = FindItemNeed(Player.Instance.PlayerData);

        if (item == null)
        {
            ItemPromptContent.Instance.ShowItemPromptForDuration($"No {ItemNeedReference?.id}");
            return false;
        }
        
        // Exactly one matching item is consumed, even when several are held.
        inActivator.PlayerData.RemoveFromInventory(item);
        
        if (totemCount > 0)
        {
            // Adds to the overall game count. For example, a totemCount of 2 raises
            // totemChestCount by 2 before the player checks for fragments.
            LocalSaveManager.GetOverallGameDataCount().totemChestCount += totemCount;
            inActivator.PlayerData.CheckForTotemFragments();
        }

        // Loot spawns only when the spawner has a loot table name. It appears at spawnLocation, or
        // at the chest when spawnLocation is not set.
        if (!string.IsNullOrWhiteSpace(spawner.LootTableName))
        {
            Vector3 spawnPosition = spawnLocation != null ? spawnLocation.position : transform.position;
            spawner.Spawn(spawnPosition, Quaternion.identity);
        }
        
        interactState.Active(_animator, fxSpawnLocation != null ? fxSpawnLocation : transform);
        
        for (int i = 0; i < objectActivation.Length; i++)
            objectActivation[i].gameObject.SetActive(objectActivation[i].interactActive);
        
        // For a unique chest, setting the link to true makes CanUse false from then on.
        if(linkDataOpen.IsValid)
            linkDataOpen.Value = true;
        
        // Only chests without linked data raise the difficulty, once per opening.
        if (linkDataOpen.IsValid == false)
            DifficultyStatsManager.Instance.IncreaseDifficulty();

        // Set only after the rewards and effects, and it also deletes the chest's saved entry.
        IsInteracted = true;
        _data.openCount++;
        
        MasterAudio.PlaySound("ActInteractChestLoot");
        return true;
    }

    // The first item in the inventory that is one of the needed items.
    public ItemData FindItemNeed(PlayerData inPlayerData)
    {
        if (itemNeed == null || inPlayerData._inventory == null)
            return null;

        foreach (List<InventorySlot> tab in inPlayerData._inventory)
        {
            if (tab == null)
                continue;
            foreach (InventorySlot slot in tab)
            {
                if (slot.ObjectData != null && Array.IndexOf(itemNeed, slot.ObjectData.Id) >= 0)
                    return slot.ObjectData;
            }
        }

        return null;
    }
    
    [Serializable]
    public class StateDetail
    {
        [Tooltip("The animator state we want to play")]
        public string animatorState;
        [Tooltip("Do we want to lerp/fade into this new state and how long")]
        public float crossFadeTime;
        
        public          PoolManagerObj[]    fxSpawn;

        /// <summary>
        /// Cross-fades the animator into animatorState over crossFadeTime seconds of fixed time, if
        /// both the animator and the state name are set. It then spawns each FX at the given
        /// location's position and rotation.
        /// </summary>
        public void Active(Animator inAnimator, Transform inFXSpawnLocation)
        {
            if (inAnimator != null && string.IsNullOrWhiteSpace(animatorState) == false)
                inAnimator.CrossFadeInFixedTime(animatorState, crossFadeTime);

            if (fxSpawn != null)
            {
                for (int i = 0; i < fxSpawn.Length; i++)
                    fxSpawn[i].Spawn(inFXSpawnLocation.position, inFXSpawnLocation.rotation);
            }
        }
    }

    [Serializable]
    public class ActiveStatus
    {
        public GameObject  gameObject;
        [Tooltip("We want to SetActive this game object or not when this chest is not yet interacted")]
        public bool initActive;
        [Tooltip("We want to SetActive this game object or not when we starting interact with this chest")]
        public bool startInteractActive;
        [Tooltip("We want to SetActive this game object or not after this chest is interacted")]
        public bool interactActive;
    }

    /// <summary>
    /// In the editor, marks the loot drop point with a red wire cube and a translucent green
    /// sphere, both 0.2 units in size.
    /// </summary>
    public void OnDrawGizmos()
    {
        if (spawnLocation != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(spawnLocation.position, new Vector3(0.2f, 0.2f, 0.2f));
            Gizmos.color = new Color(0f, 1f, 0.01f, 0.5f);
            Gizmos.DrawSphere(spawnLocation.position, 0.2f);
        }

    }
}
