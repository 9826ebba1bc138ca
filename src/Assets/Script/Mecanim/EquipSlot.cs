using UnityEngine;

namespace TalneRex.Data
{
	// How the held item sits in the hands, which decides what the ragdoll drops.
	public enum ItemType
	{
		None,
		Weapon_OneHand,
		Weapon_BothHand,
		Weapon_Gun,
		Weapon_Torch
	}

	// A request to the inventory to take the item of a location off, and how long its model stays.
	public class WeaponRequest
	{
		public EquipLocationType location;
		public float secondsToDespawn;
	}

	// Where an equipped item sits: its location, the bone holding it and the item.
	public class EquipSlot
	{
		public EquipLocationType location;
		public Transform bone;
		public ItemData data;
		public WeaponRequest unequipRequest = new WeaponRequest();
	}

	public partial class ItemData
	{
		public static readonly ItemData empty = new ItemData();

		public ItemType type;
		[Tooltip("The locations the item can be equipped at, with their bones")]
		public EquipSlot[] equipLocationAndSlots = new EquipSlot[0];
	}
}
