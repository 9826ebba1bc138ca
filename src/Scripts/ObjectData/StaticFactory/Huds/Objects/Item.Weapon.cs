using UnityEngine;

// What a held weapon item offers its wielder's animator behaviours: its swing trail and the component doing its hits.
public partial class Item
{
    public XftWeapon.XWeaponTrail weaponTrail;
    public MonoBehaviour weaponFunctionality;
}
