/*
 * Places an item can be equipped to; Invalid is -1, so None is 0.
 */
namespace TalneRex.Data
{
	public enum EquipLocationType
	{
		Invalid = -1,
		None,
		Inventory,
		Melee,
		Range,
		Projectile,
		GrapplingHook,
		Outfit,
		OutfitBody,
		OutfitHands,
		OutfitFeet,
		SailCloth,
		Bag,
		MainHand,
		WEAPON_PRIMARY,
		WEAPON_SECONDARY
	}
}
