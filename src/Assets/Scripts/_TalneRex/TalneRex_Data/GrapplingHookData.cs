/*
 * Data for a grappling hook that the player can equip. The reset overrides keep a typed record and
 * item next to the base copies. Repair plays the hook repair sound and then restores full
 * durability through ItemData. Destroy first takes the hook off the player if it is the one
 * equipped, and then runs the shared teardown.
 */
using UnityEngine;

namespace TalneRex.Data
{
	public partial class GrapplingHookData : ItemData
	{
		public const EquipLocationType EquipLocation = EquipLocationType.GrapplingHook;
		
		public SRGrapplingHook _sdRecord;
		public GrapplingHook _item;

		public override InventoryTabType InventoryTab => InventoryTabType.GrapplingHook;

		public override StaticDataType StaticDataType => StaticDataType.GrapplingHook;

		public SRGrapplingHook SDRecord => _sdRecord;

		public GrapplingHook Item => _item;

		public override void ResetRecord(SRItem inRecord)
		{
			base.ResetRecord(inRecord);
			
			_sdRecord = inRecord as SRGrapplingHook;
		}

		public override void ResetItem(Item inItem)
		{
			base.ResetItem(inItem);
			
			_item = inItem as GrapplingHook;
		}

		public override void Repair()
		{
			DataHandler.Instance.PlayerData._playerAudio.PlayerSource.PlayOneShot(DataHandler.Instance.PlayerData._playerAudio.hookRepairClip, 1f);
			
			base.Repair();
		}

		public override void Destroy(bool inIncludeGameObject = true)
		{
			// The check is by reference, so a different hook in the slot stays equipped; it runs
			// before base.Destroy clears the listeners.
			if (DataHandler.Instance.GetEquippedData(EquipLocationType.GrapplingHook) is GrapplingHookData grapplingHookData && grapplingHookData == this)
				DataHandler.Instance.RemovePlayerData(EquipLocationType.GrapplingHook);
			
			base.Destroy(inIncludeGameObject);
		}
	}
}
