using UnityEngine;

public partial class ItemSystemManager
{
    // The item the player has switched to as the current one.
    public Item selectedItem => Player.Instance.currentWeaponItem;
}
