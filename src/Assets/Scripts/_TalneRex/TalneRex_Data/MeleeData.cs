using UnityEngine;

namespace TalneRex.Data
{
	public class MeleeData : ItemData
	{
		public const EquipLocationType EquipLocation = EquipLocationType.Melee;
		
		public SRMelee _sdRecord;
		public Melee _item;

		public override InventoryTabType InventoryTab => InventoryTabType.Melee;

		public override StaticDataType StaticDataType => StaticDataType.Melee;

		public SRMelee SDRecord => _sdRecord;

		public Melee Item => _item;

		public override void ResetRecord(SRItem inRecord)
		{
			base.ResetRecord(inRecord);
			
			_sdRecord = inRecord as SRMelee;
		}

		public override void ResetItem(Item inItem)
		{
			base.ResetItem(inItem);
			
			_item = inItem as Melee;
		}

		public override void Repair()
		{
			DataHandler.Instance.PlayerData._playerAudio.PlayerSource.PlayOneShot(DataHandler.Instance.PlayerData._playerAudio.meleeRepairClip, 1f);
			
			base.Repair();
		}
		
		public override void Destroy(bool inIncludeGameObject = true)
		{
			if (DataHandler.Instance.GetEquippedData(EquipLocationType.Melee) is MeleeData meleeData && meleeData == this)
				DataHandler.Instance.RemovePlayerData(EquipLocationType.Melee);
			
			base.Destroy(inIncludeGameObject);
		}
	}
}
