using System.Collections.Generic;
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;

// The inventory screen: it opens its map tab on the player and shows the inventory's slots in grid squares, where choosing
// a square uses its item; closing the screen closes the tab.
public class InventoryMenu : TalneRex.UI.UIWindow
{
	public TalneRex.UI.MapTab mapTab;
	[Tooltip("The grid the inventory's squares go in")]
	public RectTransform gridContent;
	public List<InventoryGridSquare> _inventoryGridSquares = new List<InventoryGridSquare>();

	protected override void OpenCall()
	{
		mapTab.Open(Player.Instance.transform);
		PopulateGrid();
	}

	protected override void CloseCall()
	{
		mapTab.Close();
	}

	// A square per slot, filled from the slot's item; each choice of a square (a flip of its toggle) uses its item.
	void PopulateGrid()
	{
		List<InventorySlot> slots = TalneRex.Data.Inventory.Instance.Slots;
		int made = _inventoryGridSquares.Count;
		TalneRex.UI.UIUtility.PopulateGridSquares(_inventoryGridSquares, UtilityPoolManager.Instance.gridSquarePrefab, slots, null, null, gridContent, slots.Count);
		for (int i = 0; i < slots.Count; i++)
		{
			InventoryGridSquare square = _inventoryGridSquares[i];
			if (i >= made)
				square.MainToggle.onValueChanged.AddListener(isOn => Use(square._itemData));
			square.Populate(slots[i].ObjectData);
		}
	}

	// An outfit or a bag is worn in its record's slot, a consumable is eaten as the eat state does.
	void Use(ItemData inItem)
	{
		if (inItem is OutfitData outfit)
			Player.Instance.PlayerData.Equip(outfit, outfit.SDRecord.slot);
		else if (inItem is ConsumableData)
			Player.Instance.inventory.UseInventoryItem(inItem.Id);
		PopulateGrid();
	}
}
