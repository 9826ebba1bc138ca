/*
 * Holds the runtime state of one item and acts on it: durability, stack count, where it is in the
 * world, inventory or equipment slots, and what its use actions do. The reset methods bind a
 * static record and a scene Item, and ResetValue returns the object to its defaults. The use
 * actions (consume, cook, start fire, craft, rest, repair, dismantle) mostly go through
 * DataHandler.Instance and the Item's Effect. Location hooks such as OnEnterInRange and
 * OnEnterEquipped, and the async spawn callbacks, tie this data to its pooled scene objects.
 */
using System;
using PathologicalGames;
using TalneRex;
using TalneRex.Manager;
using TalneRex.Streaming;
using PoolNames;
using UnityEngine;
// ReSharper disable IdentifierTypo

namespace TalneRex.Data
{
	public partial class ItemData : ObjectData
	{
		public event Action<float, float> onDurabilityChange
		{
			add => _onDurabilityChange += value;
			remove => _onDurabilityChange -= value;
		}
		public enum UseType
		{
			Invalid = -1,
			
			Consume = 0,
			Cook,
			StartFire,
			CraftProjectile,
			Rest,
			CraftMelee,
			CraftRange,
			CraftGrapplingHook,
			Repair,
			Dismantle,
		}
		
		public event Action<Item, bool> onItemLoaded
		{
			add => _onItemLoaded += value;
			remove => _onItemLoaded -= value;
		}

		private Action<float, float> _onDurabilityChange;
		private Action<Item, bool> _onItemLoaded;
		
		public SRItem _sdRecord;
		public Item _item;
		public float _durability;
		public bool _isInteracted;
		public UseType _currentUseType;
		public bool _spawnDamagedID;
		public int _stackIndex;
		public int _count = 1;
		[Tooltip("The spawner that spawned this item, which spawns again when the item is destroyed")]
		public SRSpawner owningSpawner;

		public ItemData() : base(null, 0.0f, Vector3.zero, Quaternion.identity, false) { }

		public override bool SaveToFile => true;

		public SRItem SDRecord => _sdRecord;

		public Item Item => _item;

		/// <summary>
		/// Without a static record, the resources path serves as the id.
		/// </summary>
		public string Id => _sdRecord != null ? _sdRecord.id : _resourcesPath;

		// How many items of this record one inventory slot stacks.
		public int _stackAble => _sdRecord != null ? _sdRecord.StackCount : 1;

		public int Count
		{
			get => _count;
			set => _count = value;
		}
		
		public override Vector3 Position
		{
			get => _position;
			set => _position = value;
		}

		public override Quaternion Rotation
		{
			get => _rotation;
			set => _rotation = value;
		}
		
		public float Durability
		{
			get => _durability;
			set
			{
				// Needs _item to be set. The value is clamped to 0..Max, so with Max 100, setting
				// 130 stores 100 and listeners receive (100, 100).
				_durability = Mathf.Clamp(value, 0.0f, _item.DurabilityRange.Max);
				
				_onDurabilityChange?.Invoke(_durability, _item.DurabilityRange.Max);
			}
		}

		public void OnDurabilityChange(float inDurability)
		{
			// Notifies listeners without storing the value. When no Item is bound, the given
			// durability is also passed as the maximum.
			_onDurabilityChange?.Invoke(inDurability, _item != null ? _item.DurabilityRange.Max : inDurability);
		}

		public bool IsInteracted
		{
			get => _isInteracted;
			set => _isInteracted = value;
		}

		public virtual InventoryTabType InventoryTab => InventoryTabType.Invalid;

		public override StaticDataType StaticDataType => StaticDataType.Invalid;
		
		public virtual void ResetRecord(SRItem inRecord)
		{
			_sdRecord = inRecord;
		}

		public virtual void ResetItem(Item inItem)
		{
			_item = inItem;
		}

		public virtual void ResetValue()
		{
			// Puts the fields back to their starting values, with _count back at 1 to match its
			// initializer. _spawnDamagedID and owningSpawner are left as they are.
			_resourcesPath = null;
			_loadStatus = ResourceStatus.Init;
			_previousLocation = Location.None;
			_nextLocation = Location.None;
			_currentLocation = Location.None;
			_position = Vector3.zero;
			_inRangeRadius = 0.0f;
			_rotation = Quaternion.identity;
			_isKinematic = true;
			_onSpawnForce = Vector3.zero;
			_firstInRangeOption = SRSpawner.SpawnOption.None;
			_firstInRangeRadius = 0.0f;
			_sdRecord = null;
			_item = null;
			_durability = 0.0f;
			_isInteracted = false;
			_currentUseType = UseType.Invalid;
			_stackIndex = 0;
			_count = 1;
		}
		
		public override void Destroy(bool inIncludeGameObject = true)
		{
			// Durability listeners are dropped here; the destroy listeners are invoked and cleared
			// in the base class.
			_onDurabilityChange = null;
			
			base.Destroy(inIncludeGameObject);
		}

		/// <summary>
		/// The base version ignores both parameters and only runs the Item effect's inventory use.
		/// </summary>
		public virtual void Consume(EquipLocationType inEquipType = EquipLocationType.Invalid, ObjectData inEquipData = null)
		{
			Item.Effect.OnUseInInventory();
		}

		public virtual void Repair()
		{
			// Goes through the Durability setter, so the value is clamped and listeners are told.
			Durability = _item.DurabilityRange.Max;
		}
		
		public bool SpawnDamagedID
		{
			get => _spawnDamagedID;
			set => _spawnDamagedID = value;
		}

		public virtual void Dismantle()
		{
			Vector3 initialPosition = _position;
			// The spark is spawned from the generic pool 0.05 units above the item, and is then
			// disabled recursively.
			Transform transform = PoolManager.Pools[PoolName.Generic].Spawn(_SR.SpawnableElectricSpark._path, initialPosition + (Vector3.up * 0.05f), Quaternion.identity);
			
			transform.DisableRecursively();

			DataHandler.Instance.PlayerData._playerAudio.PlayerInteract.PlayOneShot(DataHandler.Instance.PlayerData._playerAudio.craftingJunkClip, 1);
			
			// Creates _SR.DismantleCount scrap objects 0.15 units above the item; a count of 3
			// gives three new ObjectData at the same point.
			for (int i = 0; i < _SR.DismantleCount; i++)
			{
				ObjectData objectData = new ObjectData(_SR.SpawnableScrub.item.ResourcesPath, 2, initialPosition + (Vector3.up * 0.15f), Quaternion.identity, false);
				
				DataHandler.Instance.CreateObjectData(objectData);
			}

			// The item is removed from the equipment or in-range list according to its current
			// location, and from the inventory in every case, before the removal event fires and
			// the data is destroyed.
			if (_currentLocation == Location.Equipped)
				DataHandler.Instance.RemoveEquipped(this);

			if (_currentLocation == Location.WorldInRange)
				DataHandler.Instance.RemoveInRange(this);
			
			DataHandler.Instance.RemoveInventory(this);
			
			_TalneRexEvent.OnRemoveObjectDataInteraction(this);

			if (transform.TryGetComponent(out AutoDestroy autoDestroy))
				autoDestroy.Execute();
			
			Destroy();
		}
		
		/// <summary>
		/// The equipped projectile consumes this item as its material. This version passes the
		/// caller's equip type on; the other craft methods pass their own slot. Nothing happens if
		/// the slot holds no ItemData.
		/// </summary>
		public virtual void CraftProjectile(EquipLocationType inEquipType = EquipLocationType.Invalid, ObjectData inEquipData = null)
		{
			ItemData equippedData = DataHandler.Instance.GetEquippedData(EquipLocationType.Projectile) as ItemData;

			equippedData?.Consume(inEquipType, this);
		}

		public virtual void CraftMelee()
		{
			ItemData equippedData = DataHandler.Instance.GetEquippedData(EquipLocationType.Melee) as ItemData;
			
			equippedData?.Consume(EquipLocationType.Melee, this);
		}

		public virtual void CraftRange()
		{
			ItemData equippedData = DataHandler.Instance.GetEquippedData(EquipLocationType.Range) as ItemData;
			
			equippedData?.Consume(EquipLocationType.Range, this);
		}

		public virtual void CraftGrapplingHook()
		{
			ItemData equippedData = DataHandler.Instance.GetEquippedData(EquipLocationType.GrapplingHook) as ItemData;
			
			equippedData?.Consume(EquipLocationType.GrapplingHook, this);
		}

		public virtual void Cook(InventorySlot inInventorySlot)
		{
			// Items that cannot be cooked are ignored; a cookable item with no cooked record
			// throws.
			if (!_item.Effect.CanBeCooked) return;
			
			SRConsumable record = StaticDataManager.GetItemData<SRConsumable>(_item.Effect.CookedRecord);

			if (record == null)
				throw new Exception("ItemData -> Cook : record is null");
			
			// The cooked consumable takes this item's position, and its durability comes from the
			// scene Item rather than from _durability.
			ConsumableData consumableData = new ConsumableData
			{
				_sdRecord = record,
				_item = record.item,
				_position = _position,
				_durability = _item.Durability,
				_isInteracted = false,
				_resourcesPath = record.item.ResourcesPath,
			};
			
			// The old slot is cleared before the new data is created and moved into the inventory.
			inInventorySlot.Clear();
			
			DataHandler.Instance.CreateObjectData(consumableData);
			DataHandler.Instance.TransferObjectData(consumableData, EquipLocationType.Inventory, false);
		}

		/// <summary>
		/// With no equip type, the fire is lit on the last-pressed inventory slot. Otherwise this
		/// item's ItemLoadedSetOnFire is attached to the equipped item's load event before that
		/// slot is removed from the player.
		/// </summary>
		public virtual void StartFire(EquipLocationType inEquipType = EquipLocationType.Invalid, ObjectData inEquipData = null)
		{
			if (!_item.Effect.CanBeSetOnFire) return;
			
			if (inEquipType == EquipLocationType.Invalid)
				SetOnFireFromInventory();
			else
			{
				if (DataHandler.Instance.GetEquippedData(inEquipType) is ItemData equippedData)
					equippedData.onItemLoaded += ItemLoadedSetOnFire;
				
				DataHandler.Instance.RemovePlayerData(inEquipType);
			}
		}

		private void SetOnFireFromInventory()
		{
			// Only consumables can be set on fire from the inventory. The slot index comes from
			// the Items map entry of the last-pressed inventory item.
			if (this is ConsumableData consumableData)
				consumableData.SetOnFire(Inventory.Instance.Slots[DataHandler.Instance.Items[DataHandler.Instance.PlayerData.Inventory.LastPressed]]);
		}

		public virtual void Rest()
		{
			_item.Effect.OnUseInRest.Invoke();
		}

		public override void OnExitInRange()
		{
			base.OnExitInRange();
		}

		public override bool OnEnterInRange()
		{
			switch (_nextLocation)
			{
				case Location.WorldInRange:
					// The spawner object is turned off while the tutorial pickup is moved under
					// the object holder, and then put back to its earlier active state.
					if (_item is Spawner spawner)
					{
						bool activeSelf = spawner.gameObject.activeSelf;

						spawner.gameObject.SetActive(false);

						_SR.SpawnableTutorialPickup.TransferToTransform(_InteractableManager.ObjectHolder.transform);

						spawner.gameObject.SetActive(activeSelf);
					}

					break;
			}
			
			return base.OnEnterInRange();
		}

		public void AsyncSpawnableInRangeDone(SpawnPool inSpawnPool, Transform inPrefab)
		{
			if (inPrefab == null)
				throw new Exception("ItemData -> AsyncSpawnableInRangeDone : inGameObject is null");
			
			Transform tr = inSpawnPool.Spawn(inPrefab);
			
			Transform trTransform = tr.transform;
			
			// The instance is kept inactive while its position, collider, data and rigidbody are
			// set up, and then restored to the active state it was spawned with.
			bool activeSelf = tr.gameObject.activeSelf;
			
			tr.gameObject.SetActive(false);
			
			trTransform.position = _position;
			trTransform.rotation = _rotation;
			
			if (tr.TryGetComponent(out BoxCollider box))
				box.size = new Vector3(_inRangeRadius * 2.0f, _inRangeRadius * 2.0f, _inRangeRadius * 2.0f);
			
			if (tr.TryGetComponent(out Item spawnedItem))
				spawnedItem.ResetData(this);

			if (tr.TryGetComponent(out Rigidbody rigidbody))
				rigidbody.isKinematic = false;

			tr.gameObject.SetActive(activeSelf);

			// OnSpawnForce
			
			if (rigidbody != null)
				rigidbody.AddForce(_onSpawnForce, ForceMode.Impulse);
			
			// A FireOnce spawn turns its trigger box off once it is set up.
			if (_firstInRangeOption == SRSpawner.SpawnOption.FireOnce && box != null)
				box.enabled = false;
		}

		public override void OnExitEquipped()
		{
			switch (StaticDataType)
			{
				case StaticDataType.Melee:
				case StaticDataType.Range:
				case StaticDataType.Projectile:

					// Weapon types take the cooldown listener off only if it is registered;
					// OnEnterEquipped adds it.
					if (_TalneRexEvent.IsListenerExists(DataHandler.Instance.StartWeaponCooldown, _TalneRexEvent.Instance.Do_StartWeaponCooldown))
						_TalneRexEvent.RemoveListener(DataHandler.Instance.StartWeaponCooldown, _TalneRexEvent.Instance.Do_StartWeaponCooldown);
					
					break;
			}
			
			base.OnExitEquipped();
		}
		
		public override void OnEnterEquipped()
		{
			switch (StaticDataType)
			{
				case StaticDataType.Melee:
				case StaticDataType.Range:
				case StaticDataType.Projectile:
				
					_TalneRexEvent.AddListener(DataHandler.Instance.StartWeaponCooldown, _TalneRexEvent.Instance.Do_StartWeaponCooldown);
					
					break;
				
				case StaticDataType.Outfit:
					
					// Equipping an outfit opens the extra inventory slots it provides.
					if (this is OutfitData cloneOutfitData)
						cloneOutfitData.Upgrade(DataHandler.Instance.PlayerData);
					
					break;
			}
		}
		
		public void AsyncSpawnableEquipDone(SpawnPool inSpawnPool, Transform inPrefab)
		{
			if (inPrefab == null)
				throw new Exception("ItemData -> AsyncSpawnableEquipDone : inGameObject is null");
			
			Transform tr = inSpawnPool.Spawn(inPrefab);

			// The pooled equip instance is bound to this data through its Item component, if it
			// has one.
			if (tr.TryGetComponent(out Item equippedItem))
				equippedItem.ResetData(this);
		}

		public override void OnExitInventory()
		{
			// The slot index is looked up in DataHandler's Items map before the slot is cleared.
			int currentIndex = DataHandler.Instance.Items[this];
			
			Inventory.Instance.Slots[currentIndex].Clear();
		}
		
		public override bool OnEnterInventory()
		{
			// Items in the inventory have no world position; returning false reports the entry as
			// not handled here.
			_position = Vector3.zero;
			
			return false;
		}

		/// <summary>
		/// Both arguments are ignored. The replacement object is loaded from this item's own Effect
		/// path, not from the item that raised the event.
		/// </summary>
		public void ItemLoadedSetOnFire(Item inItem, bool inFromEvent)
		{
			if (!_item.Effect.CanBeSetOnFire) return;
			
			string resourcePath = _item.Effect.SetOnFireResourcePath;
			
			DataHandler.Instance.PlayerData._playerAudio.PlayerSource.PlayOneShot(DataHandler.Instance.PlayerData._playerAudio.setOnFireClip, 1);

			// After loading, the replacement takes this item's position and rotation, this data is
			// removed, and the new data is queued as out-of-range world data.
			DataHandler.Instance.LoadObject(resourcePath, data =>
			{
				data._position = _position;
				data._rotation = _rotation;
				
				DataHandler.Instance.RemoveData(this);
				DataHandler.Instance.SaveData.WorldOutOfRangeData.Add(data);
			});
		}
	}
}
