/*
 * Wraps one consumable item for the game's data layer, keeping its static record and live item in
 * step through the two Reset overrides. The four Craft methods hand this item to whatever is
 * equipped in a given slot, by calling that item's Consume. Cook and SetOnFire replace this data
 * with new data: a cooked record, or a loaded fire object. UseComplete applies the eating effects
 * and removes the item. All of these work through the shared DataHandler.Instance.
 */
using PathologicalGames;
using System;
using TalneRex;
using TalneRex.Manager;
using TalneRex.Streaming;
using UnityEngine;

namespace TalneRex.Data
{
	public class ConsumableData : ItemData
	{
		public SRConsumable _sdRecord;
		public Consumable _item;

		public override InventoryTabType InventoryTab => InventoryTabType.Consumable;

		public override StaticDataType StaticDataType => StaticDataType.Consumable;

		public SRConsumable SDRecord => _sdRecord;

		public Consumable Item => _item;

		public override void ResetRecord(SRItem inRecord)
		{
			base.ResetRecord(inRecord);
			
			_sdRecord = inRecord as SRConsumable;
		}

		public override void ResetItem(Item inItem)
		{
			base.ResetItem(inItem);
			
			_item = inItem as Consumable;
		}
		
		/// <summary>
		/// Picks the first effect that is defined: OnUseInInventory, then OnUse, and otherwise only
		/// logs the item ID.
		/// </summary>
		public override void Consume(EquipLocationType inEquipType = EquipLocationType.Invalid, ObjectData inEquipData = null)
		{
			if (_item.Effect != null && _item.Effect.OnUseInInventory != null)
				_item.Effect.OnUseInInventory();
			else if (_item.Effect?.OnUse != null)
				_item.Effect.OnUse();
			else
				Debug.Log("Consumable: " + _item.ID);
		}

		/// <summary>
		/// Unlike the other Craft methods, this one passes the caller's equip location on
		/// unchanged. If nothing is equipped in the Projectile slot, or what is there is not
		/// ItemData, nothing happens.
		/// </summary>
		public override void CraftProjectile(EquipLocationType inEquipType = EquipLocationType.Invalid, ObjectData inEquipData = null)
		{
			ItemData equippedData = DataHandler.Instance.GetEquippedData(EquipLocationType.Projectile) as ItemData;

			equippedData?.Consume(inEquipType, this);
		}

		public override void CraftMelee()
		{
			ItemData equippedData = DataHandler.Instance.GetEquippedData(EquipLocationType.Melee) as ItemData;
			
			equippedData?.Consume(EquipLocationType.Melee, this);
		}

		public override void CraftRange()
		{
			ItemData equippedData = DataHandler.Instance.GetEquippedData(EquipLocationType.Range) as ItemData;
			
			equippedData?.Consume(EquipLocationType.Range, this);
		}

		public override void CraftGrapplingHook()
		{
			ItemData equippedData = DataHandler.Instance.GetEquippedData(EquipLocationType.GrapplingHook) as ItemData;
			
			equippedData?.Consume(EquipLocationType.GrapplingHook, this);
		}

		/// <summary>
		/// Nothing happens unless the effect allows cooking, and it throws if the cooked record is
		/// missing. The cooked data starts at this item's position and durability, with a fresh
		/// interaction flag. The slot is cleared before the cooked data is created and moved into
		/// the inventory.
		/// </summary>
		public override void Cook(InventorySlot inInventorySlot)
		{
			if (!_item.Effect.CanBeCooked) return;
			
			SRConsumable record = StaticDataManager.GetItemData<SRConsumable>(_item.Effect.CookedRecord);

			if (record == null)
				throw new Exception("ConsumableData : _SR.Parse(_item.Effect.CookedRecord) is null");
			
			ConsumableData data = new ConsumableData()
			{
				_sdRecord = record,
				_item = record.item,
				_position = _position,
				_durability = _item.Durability,
				_isInteracted = false,
				_resourcesPath = record.item.ResourcesPath,
			};
			
			inInventorySlot.Clear();
			
			DataHandler.Instance.CreateObjectData(data);
			DataHandler.Instance.TransferObjectData(data, EquipLocationType.Inventory, false);
		}

		/// <summary>
		/// When an equip location is given, that slot is unequipped and no inventory slot is passed
		/// on. Otherwise the last-pressed inventory entry is resolved to its slot.
		/// </summary>
		public override void StartFire(EquipLocationType inEquipType = EquipLocationType.Invalid, ObjectData inEquipData = null)
		{
			if (!_item.Effect.CanBeSetOnFire) return;

			if (inEquipType != EquipLocationType.Invalid)
				DataHandler.Instance.RemovePlayerData(inEquipType);
			
			SetOnFire(inEquipType == EquipLocationType.Invalid ? Inventory.Instance.Slots[DataHandler.Instance.Items[DataHandler.Instance.PlayerData.Inventory.LastPressed]] : null);
		}

		/// <summary>
		/// The sound plays at once. When the loader returns the fire object, it takes this item's
		/// position and rotation, this data is removed, and the new data is filed as out of range
		/// in the world.
		/// </summary>
		public void SetOnFire(InventorySlot inInventorySlot)
		{
			if (!_item.Effect.CanBeSetOnFire) return;
			
			string resourcePath = _item.Effect.SetOnFireResourcePath;
			
			DataHandler.Instance.PlayerData._playerAudio.PlayerSource.PlayOneShot(DataHandler.Instance.PlayerData._playerAudio.setOnFireClip, 1);
			
			DataHandler.Instance.LoadObject(resourcePath, data =>
			{
				data._position = _position;
				data._rotation = _rotation;
				
				DataHandler.Instance.RemoveData(this);
				DataHandler.Instance.SaveData.WorldOutOfRangeData.Add(data);
			});
		}

		public override void Rest()
		{
			// The effect is invoked with no null check, so the effect must define it.
			_item.Effect.OnUseInRest.Invoke();
		}
		
		/// <summary>
		/// Recovery, fat and sicken run in that order before the data is removed and the slot is
		/// cleared.
		/// </summary>
		public virtual void UseComplete(InventorySlot inInventorySlot)
		{
			_item.Effect.OnRecovery.Invoke();
			_item.Effect.OnFat.Invoke();
			_item.Effect.OnSicken.Invoke();
			
			DataHandler.Instance.RemoveData(this);
			inInventorySlot.Clear();
		}

		/// <summary>
		/// After the base teardown, each of the four equip slots is checked and unequipped only
		/// where it holds this very instance.
		/// </summary>
		public override void Destroy(bool inIncludeGameObject = true)
		{
			base.Destroy(inIncludeGameObject);
			
			if (DataHandler.Instance.GetEquippedData(EquipLocationType.Projectile) is ConsumableData projectileConsumableData && projectileConsumableData == this)
				DataHandler.Instance.RemovePlayerData(EquipLocationType.Projectile);
			
			if (DataHandler.Instance.GetEquippedData(EquipLocationType.Melee) is ConsumableData meleeConsumableData && meleeConsumableData == this)
				DataHandler.Instance.RemovePlayerData(EquipLocationType.Melee);
			
			if (DataHandler.Instance.GetEquippedData(EquipLocationType.Range) is ConsumableData rangeConsumableData && rangeConsumableData == this)
				DataHandler.Instance.RemovePlayerData(EquipLocationType.Range);
			
			if (DataHandler.Instance.GetEquippedData(EquipLocationType.GrapplingHook) is ConsumableData grapplingHookConsumableData && grapplingHookConsumableData == this)
				DataHandler.Instance.RemovePlayerData(EquipLocationType.GrapplingHook);
		}
	}
}
