/*
 * Data for an equippable melee weapon. Damage comes from the static record, and the object also
 * carries the state of the swing in progress. Repair plays the melee repair sound before the
 * shared full repair. Destroy unequips the weapon only when this instance is the one in the melee
 * slot.
 */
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

		/// <summary>
		/// Without a record the weapon deals 0 damage.
		/// </summary>
		public float damage => _sdRecord != null ? _sdRecord.damage : 0f;

		// The swing in progress: the sweep's settings before it, the last point hit, how many hits and the sum of their normals.
		public MeleeWeaponPointArraySweepHit.DamageArraySetting damageArraySetting;
		public UnityEngine.Vector3 lastHitPoint;
		public int lostHitPosition;
		public int hittingCount;
		public UnityEngine.Vector3 total;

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
			// The sound plays before base.Repair, so it plays even if the repair itself fails.
			DataHandler.Instance.PlayerData._playerAudio.PlayerSource.PlayOneShot(DataHandler.Instance.PlayerData._playerAudio.meleeRepairClip, 1f);
			
			base.Repair();
		}
		
		public override void Destroy(bool inIncludeGameObject = true)
		{
			// Compared by reference: another melee weapon in the slot is left equipped.
			if (DataHandler.Instance.GetEquippedData(EquipLocationType.Melee) is MeleeData meleeData && meleeData == this)
				DataHandler.Instance.RemovePlayerData(EquipLocationType.Melee);
			
			base.Destroy(inIncludeGameObject);
		}
	}
}
