/*
 * Handles a world item the player can pick up. StartInteract marks the item's data as interacted
 * and records its flash state. InteractCallback then moves the data into the activator's
 * inventory, plays the pickup sound, removes the item from the manager's ground list and
 * deactivates the object. Entering range while not equipped also rewires pool slots and calls the
 * player's killzone and interaction hooks. Despawn hands the object back through its inventory's
 * pool.
 */
using System;
using PoolNames;
using UnityEngine;

using DarkTonic.MasterAudio;
using TalneRex;
using TalneRex.Data;
using TalneRex.Objects;
using PathologicalGames;

public abstract partial class InteractableItem : Item, IInteractable
{
    [Serializable]
    public class Whittlable
    {
        [Header("Creation")]
        public string itemID;
        public int arrowCraftAmount;
    }

    [Header("Extra")]
    [Tooltip("If the renderer for the item isn't part of the base hook it up here.")]
    public Renderer extraRenderer;

    [Header("Sounds")]
    public MasterAudioSound pickupItem;
    public MasterAudioSound onEquipSound;
    public MasterAudioSound onEquipExtraSound;
    public Transform pickupIconLocation;
    public Transform PickupIconLocation => pickupIconLocation;

    [Tooltip("The item flashes to show that it can be taken")]
    public bool inFlash;
    [Tooltip("Whether it flashed when it was last interacted with")]
    public bool inactiveFlash;

    public override void Awake()
    {
        base.Awake();
    }

	public virtual InteractType InteractType => InteractType.LongRange;

	public virtual Sprite InteractIcon => null;

	public virtual string CanInteract => "Press Earthmover Button to pickup " + name;
	public virtual bool IsInteracted
	{
		// With no Data, the item reads as not interacted and writes are dropped.
		get { return Data != null && Data.IsInteracted; }
		set { if (Data != null) Data.IsInteracted = value; }
	}

	public virtual bool ShowPrompt
	{
		get
		{
			return true;
		}
	}

    public virtual void OnExitEquipped() { }
    public virtual void OnEnterEquipped() {}

    public override void OnEnterInRange()
    {
	    if ((IsEquipped(Player.Instance) == false))
	    {
		    if (Player.Instance != null)
		    {
			    if (!(inventory is null))
			    {
				    if ((!doesMatchItemRestrictions || !inventory.failsItemRestrictions))
				    {
					    // This runs only while neither pool entry is flagged as pulled. The
					    // inventory's original object takes the slot at the static pool index, the
					    // inventory's own slot and position are cleared, and its flag is set so
					    // the swap happens once.
					    PInt32 poolIndex = new PInt32(poolSceningStatic.poolYr.indexOfPool);
					    if(!(poolSceningStatic.poolYr.pullYourselfFromThePool))
					    {
						    PInt32 iOfOPool = new PInt32(inventory.poolYr.indexOfPool);
						    if(!(inventory.poolYr.pullYourselfFromThePool))
						    {
							    PoolManager.IndividualObjectPools[poolIndex] = inventory.poolOriginal;
							    PoolManager.IndividualObjectPools[iOfOPool] = null;
							    PoolManager.IndividualPoolPositions[iOfOPool] = default;
							    inventory.poolYr.pullYourselfFromThePool = true;
						    }
					    }
					    Player.Instance.SetKillzoneObj(default, transform.gameObject.name, false, LevelMaster.gravityMagnitude, Vector3.forward, Vector3.forward);
					    IInteractable.wonEnd(Player.Instance);
	    		    }
    		    }
		    }
	    }

		base.OnEnterInRange();
    }

    public override void Despawn()
    {
        inventory.SendToPool();
    }
	public virtual bool StartInteract(Player inActivator)
	{
        // Keeps whether the item was flashing at the moment it was interacted with.
        inactiveFlash = inFlash;

        IsInteracted = true;

        return false;
	}

	// Picking up: the item goes into the activator's inventory and leaves the world.
	public virtual bool InteractCallback(Player inActivator)
	{
        if (inActivator == null || inActivator.PlayerData == null || Data == null)
            return false;

        // If the inventory refuses the data, the item stays in the world with no sound and no
        // state change.
        if (!inActivator.PlayerData.AddToInventory(Data, InventoryTabType.Invalid, true))
            return false;

        PlayPickupSound();

        if (ItemSystemManager.Available)
        {
            ItemSystemManager.Inst.UnRegisterOnGroundInteractableItem(Data);
        }

        // The location is updated first, then the object is deactivated and leaves the world.
        Data.CurrentLocation = ObjectData.Location.Inventory;
        gameObject.SetActive(false);

        return true;
	}

    public void PlayPickupSound()
    {
        pickupItem.Play(transform);
    }
}
