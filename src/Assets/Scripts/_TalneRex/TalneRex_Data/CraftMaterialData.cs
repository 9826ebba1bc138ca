/*
 * Wraps a crafting-material item so it fits the shared item pipeline. The typed record and item
 * fields are filled by the two reset overrides, and each also updates the base item's copy first.
 */
using TalneRex;
using TalneRex.Streaming;
using UnityEngine;

namespace TalneRex.Data
{
	public class CraftMaterialData : ItemData
	{
		public SRCraftMaterial _sdRecord;
		public CraftMaterial _item;

		public override InventoryTabType InventoryTab => InventoryTabType.CraftMaterial;

		public override StaticDataType StaticDataType => StaticDataType.CraftMaterial;

		public SRCraftMaterial SDRecord => _sdRecord;

		public CraftMaterial Item => _item;

		public override void ResetRecord(SRItem inRecord)
		{
			base.ResetRecord(inRecord);
			
			// If the record is not an SRCraftMaterial, this typed field becomes null, but the base
			// record set just above still holds it.
			_sdRecord = inRecord as SRCraftMaterial;
		}

		public override void ResetItem(Item inItem)
		{
			base.ResetItem(inItem);
			
			_item = inItem as CraftMaterial;
		}
	}
}
