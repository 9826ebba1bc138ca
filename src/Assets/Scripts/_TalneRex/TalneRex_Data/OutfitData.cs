/*
 * Data for an outfit that can be equipped. It keeps typed record and item fields, unequips itself
 * on destroy if it is the worn outfit, and opens inventory slots when ItemData.OnEnterEquipped
 * calls Upgrade.
 */
using UnityEngine;

namespace TalneRex.Data
{
	public class OutfitData : ItemData
	{
		public SROutfit _sdRecord;
		public Outfit _item;

		public override InventoryTabType InventoryTab => InventoryTabType.Outfit;

		public override StaticDataType StaticDataType => StaticDataType.Outfit;

		public SROutfit SDRecord => _sdRecord;

		public Outfit Item => _item;

		public override void ResetRecord(SRItem inRecord)
		{
			base.ResetRecord(inRecord);
			
			_sdRecord = inRecord as SROutfit;
		}

		public override void ResetItem(Item inItem)
		{
			base.ResetItem(inItem);
			
			_item = inItem as Outfit;
		}
		
		public override void Destroy(bool inIncludeGameObject = true)
		{
			// The outfit slot is cleared only when this exact outfit is worn, and before the
			// shared destroy.
			if (DataHandler.Instance.GetEquippedData(EquipLocationType.Outfit) is OutfitData outfitData && outfitData == this)
				DataHandler.Instance.RemovePlayerData(EquipLocationType.Outfit);
			
			base.Destroy(inIncludeGameObject);
		}
		
		public void Upgrade(PlayerData inPlayerData)
		{
			// The switch has only a default branch, so every count takes the loop. A count of 12
			// activates any inactive slots from 0 to 11; slots beyond that are never turned off
			// here.
			switch (_item.InventorySlotCount)
			{
				default:
					for (int inventorySlotCount = 0; inventorySlotCount < _item.InventorySlotCount; inventorySlotCount++)
					{
						if (!inPlayerData.Inventory.Slots[inventorySlotCount].gameObject.activeSelf)
							inPlayerData.Inventory.Slots[inventorySlotCount].gameObject.SetActive(true);
					}
					break;
			}
		}
	}
}
