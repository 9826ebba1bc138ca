using UnityEngine;

// An outfit loaded onto a body other than the wearer's own, such as the ragdoll's.
public partial class Outfit
{
    /// <summary>
    /// Loads this outfit's skin onto the owner's rig at the root bone; the head, calves and thighs are those of that rig,
    /// as its skeleton map gives them.
    /// </summary>
    public void Load(Transform inOwner, Transform inRootBone, Transform inHead, Transform inLeftCalf, Transform inRightCalf,
        Transform inLeftThigh, Transform inRightThigh)
    {
        EquipSkin(inOwner, inRootBone, inRootBone);
    }
}
