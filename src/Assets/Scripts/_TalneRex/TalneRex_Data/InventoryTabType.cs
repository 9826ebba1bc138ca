/*
 * Inventory tabs from Resource at 0; the tab count is taken as Quest + 1, so Quest stays last.
 */
namespace TalneRex.Data
{
	public enum InventoryTabType
	{
		Invalid = -1,
		Resource,
		Material,
		Map,
		Melee,
		Range,
		GrapplingHook,
		Consumable,
		Outfit,
		Projectile,
		Weapons,
		Offense,
		Totem,
		Utility,
		Quest,
		/// <summary>
		/// Shares Material's value 1, so it names the same tab.
		/// </summary>
		CraftMaterial = Material
	}
}
