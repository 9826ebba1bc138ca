/*
 * Kinds of static data record; NONE and Undefined share None's 0, so Invalid is 1.
 */
namespace TalneRex.Data
{
	public enum StaticDataType
	{
		None,
		NONE = None,
		Undefined = None,
		Invalid,
		Player,
		Actor,
		Character,
		Consumable,
		CraftMaterial,
		GrapplingHook,
		Melee,
		Range,
		Projectile,
		Outfit,
		Chest,
		Campfire,
		ARMOR,
		WEAPON,
		DREAM_SEED,
		DREAM_WORM
	}
}
