using TalneRex.Data;
using UnityEngine;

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

	// The head, calves and thighs of the humanoid rig that the root bone belongs to.
	public void GetSkeletonMap(Transform inRoot, out Transform outHead, out Transform outLeftCalf,
		out Transform outRightCalf, out Transform outLeftThigh, out Transform outRightThigh)
	{
		Animator rig = inRoot.GetComponentInParent<Animator>();
		outHead = rig.GetBoneTransform(HumanBodyBones.Head);
		outLeftCalf = rig.GetBoneTransform(HumanBodyBones.LeftLowerLeg);
		outRightCalf = rig.GetBoneTransform(HumanBodyBones.RightLowerLeg);
		outLeftThigh = rig.GetBoneTransform(HumanBodyBones.LeftUpperLeg);
		outRightThigh = rig.GetBoneTransform(HumanBodyBones.RightUpperLeg);
	}
}
