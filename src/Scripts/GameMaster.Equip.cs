using TalneRex.Data;

public partial class GameMaster
{
	// The slot of the location among an item's slots; an empty one when the item has none there.
	public EquipSlot LocationToSlot(EquipLocationType inLocation, EquipSlot[] inSlots)
	{
		if (inSlots != null)
			foreach (EquipSlot slot in inSlots)
				if (slot != null && slot.location == inLocation)
					return slot;
		return new EquipSlot { location = inLocation, unequipRequest = new WeaponRequest { location = inLocation } };
	}
}
