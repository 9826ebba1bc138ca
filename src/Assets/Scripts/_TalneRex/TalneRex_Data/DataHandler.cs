using System;
using System.Collections.Generic;
using TalneRex.Manager;
using TalneRex.Mechanism.Inventory.General;
using UnityEngine;

namespace TalneRex.Data
{
	// What the item data reach the player's data through: what is equipped, the inventory, and the world's objects.
	public class DataHandler
	{
		public class WorldSave
		{
			public List<ObjectData> WorldOutOfRangeData = new List<ObjectData>();
		}

		public static DataHandler _instance;
		public static DataHandler Instance => _instance ?? (_instance = new DataHandler());

		static DataHandler()
		{
			EngineLoop.AddReset(() => _instance = null);
		}

		public WorldSave SaveData = new WorldSave();

		// Listeners of a weapon's cooldown start, see _TalneRexEvent.
		public List<Action> StartWeaponCooldown = new List<Action>();

		public PlayerData PlayerData => Player.Instance != null ? Player.Instance.PlayerData : null;

		// Each inventory item and the index of its slot in Inventory.Instance.Slots.
		public Dictionary<ItemData, int> Items
		{
			get
			{
				Dictionary<ItemData, int> items = new Dictionary<ItemData, int>();
				List<InventorySlot> slots = Inventory.Instance.Slots;
				for (int i = 0; i < slots.Count; i++)
				{
					foreach (ItemData item in slots[i]._items)
						items[item] = i;
				}
				return items;
			}
		}

		public ObjectData GetEquippedData(EquipLocationType inLocation)
		{
			PlayerData data = PlayerData;
			if (data == null)
				return null;
			switch (inLocation)
			{
				case EquipLocationType.Melee: return data.EquippedMelee;
				case EquipLocationType.Range: return data.EquippedRange;
				case EquipLocationType.GrapplingHook: return data.EquippedGrapplingHook;
				case EquipLocationType.Projectile: return data.LinkedProjectileSlot != null ? data.LinkedProjectileSlot.ObjectData : null;
				case EquipLocationType.Outfit:
				case EquipLocationType.OutfitBody: return data.EquippedOutfitBody;
				case EquipLocationType.OutfitHands: return data.EquippedOutfitHands;
				case EquipLocationType.OutfitFeet: return data.EquippedOutfitFeet;
				case EquipLocationType.SailCloth: return data.EquippedSailCloth;
				case EquipLocationType.Bag: return data.EquippedBag;
				default: return null;
			}
		}

		public EquipLocationType FindEquippedLocation(ObjectData inData)
		{
			foreach (EquipLocationType location in Enum.GetValues(typeof(EquipLocationType)))
			{
				if (inData != null && location != EquipLocationType.Outfit && GetEquippedData(location) == inData)
					return location;
			}
			return EquipLocationType.Invalid;
		}

		public void RemovePlayerData(EquipLocationType inLocation)
		{
			if (PlayerData == null)
				return;
			if (inLocation == EquipLocationType.Projectile)
				PlayerData.LinkedProjectileSlot = null;
			else
				PlayerData.Unequip(inLocation == EquipLocationType.Outfit ? EquipLocationType.OutfitBody : inLocation, true);
		}

		public void RemoveEquipped(ItemData inData)
		{
			EquipLocationType location = FindEquippedLocation(inData);
			if (location != EquipLocationType.Invalid)
				RemovePlayerData(location);
		}

		public void RemoveInRange(ItemData inData)
		{
			SaveData.WorldOutOfRangeData.Remove(inData);
			if (inData.Item != null)
				inData.Item.gameObject.SetActive(false);
		}

		public void RemoveInventory(ItemData inData)
		{
			if (PlayerData != null)
				PlayerData.RemoveFromInventory(inData);
		}

		// The item leaves the player: unequipped, out of the inventory and out of the world.
		public void RemoveData(ItemData inData)
		{
			RemoveEquipped(inData);
			RemoveInventory(inData);
			SaveData.WorldOutOfRangeData.Remove(inData);
		}

		public void CreateObjectData(ObjectData inData)
		{
			if (!SaveData.WorldOutOfRangeData.Contains(inData))
				SaveData.WorldOutOfRangeData.Add(inData);
		}

		// The world's items that the range center has come near come in: each one's object is loaded from its prefab and takes its data.
		public void RangeCheck(MonoBehaviour inOwner, Vector3 inRangeCenter)
		{
			for (int i = SaveData.WorldOutOfRangeData.Count - 1; i >= 0; i--)
			{
				if (SaveData.WorldOutOfRangeData[i] is ItemData item && item.In(null, inRangeCenter, 0f))
				{
					SaveData.WorldOutOfRangeData.RemoveAt(i);
					item.CurrentLocation = ObjectData.Location.WorldInRange;
					CommonAsync.LoadAsync<Transform>(item.prefab, inOwner, item.AsyncSpawnableInRangeDone);
				}
			}
		}

		// The world's data of an object where the item was: the item itself (by default) in the given state, or the object of the given ID.
		public ObjectData CreateItemData(Item inItem, Vector3 inPosition, Quaternion inRotation, ObjectState inState, float inInRangeRadius = 0f, bool inIsKinematic = false, string inID = null)
		{
			ObjectData data = new ObjectData(inID ?? inItem.staticDataID, inInRangeRadius, inPosition, inRotation, inIsKinematic);
			data._state = inState;
			CreateObjectData(data);
			return data;
		}

		public void TransferObjectData(ObjectData inData, EquipLocationType inLocation, bool inPlayAnimation)
		{
			if (PlayerData == null)
				return;
			SaveData.WorldOutOfRangeData.Remove(inData);
			if (inLocation == EquipLocationType.Inventory)
			{
				if (inData is ItemData item && PlayerData.AddToInventory(item))
					inData.CurrentLocation = ObjectData.Location.Inventory;
			}
			else
			{
				PlayerData.Equip(inData, inLocation, inPlayAnimation);
				inData.CurrentLocation = ObjectData.Location.Equipped;
			}
		}

		// The data of the object whose record is at that path, handed over once made.
		public void LoadObject(string inResourcesPath, Action<ObjectData> inLoaded)
		{
			ItemData data = new ItemData();
			data.ResetRecord(StaticDataManager.GetItemData<SRItem>(inResourcesPath));
			data._resourcesPath = inResourcesPath;
			inLoaded?.Invoke(data);
		}
	}

	// The player's inventory as one list of slots (every tab in order) and the item last pressed in the inventory menu.
	public class Inventory
	{
		public static Inventory _instance;
		public static Inventory Instance => _instance ?? (_instance = new Inventory());

		static Inventory()
		{
			EngineLoop.AddReset(() => _instance = null);
		}

		public ItemData LastPressed;
		public List<InventorySlot> _freeSlots = new List<InventorySlot>();

		// The inventory's slot objects, whatever is carried: the slots carried, then free ones up to the player's slot count.
		public List<InventorySlot> Slots
		{
			get
			{
				List<InventorySlot> slots = new List<InventorySlot>();
				PlayerData data = DataHandler.Instance.PlayerData;
				if (data == null || data._inventory == null)
					return slots;
				foreach (List<InventorySlot> tab in data._inventory)
				{
					if (tab == null)
						continue;
					foreach (InventorySlot slot in tab)
					{
						if (slot != null)
							slots.Add(slot);
					}
				}
				for (int i = 0; slots.Count < data.ConsumableSlots; i++)
				{
					if (i == _freeSlots.Count)
						_freeSlots.Add(new InventorySlot());
					slots.Add(_freeSlots[i]);
				}
				return slots;
			}
		}
	}

	// Game events the item data listen to.
	public class _TalneRexEvent
	{
		public static _TalneRexEvent _instance;
		public static _TalneRexEvent Instance => _instance ?? (_instance = new _TalneRexEvent());

		public float weaponCooldownStartTime = -1f;
		public event Action<ObjectData> onRemoveObjectDataInteraction;

		public void Do_StartWeaponCooldown()
		{
			weaponCooldownStartTime = Time.time;
		}

		public static void AddListener(List<Action> inEvent, Action inListener)
		{
			if (!inEvent.Contains(inListener))
				inEvent.Add(inListener);
		}

		public static void RemoveListener(List<Action> inEvent, Action inListener)
		{
			inEvent.Remove(inListener);
		}

		public static bool IsListenerExists(List<Action> inEvent, Action inListener)
		{
			return inEvent.Contains(inListener);
		}

		public static void OnRemoveObjectDataInteraction(ObjectData inData)
		{
			Instance.onRemoveObjectDataInteraction?.Invoke(inData);
		}
	}
}
