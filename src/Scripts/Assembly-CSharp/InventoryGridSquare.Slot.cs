using TalneRex.Data;
using TalneRex.UI;
using UnityEngine;
using UnityEngine.UI;

// The inventory slot a grid square shows: its item's icon, its toggle and navigation, its tooltip, and its way back to the UI pool.
public partial class InventoryGridSquare
{
    public InventorySlot _inventorySlot = new InventorySlot();
    public Navigation _uiNavigation;
    public TooltipElement _itemTooltip = new TooltipElement();

    public MultiImageToggle MainToggle
    {
        get { return toggle; }
    }

    // Shows the item's icon, or no icon for no item.
    public void ItemAssignSprite(ItemData inItemData)
    {
        _itemData = inItemData;
        string spritePath = inItemData != null ? inItemData.SpritePath : null;
        if (icon != null)
            icon.enabled = spritePath != null;
        if (spritePath != null)
            _spriteResource = UIUtility.IconAddReferenceAsync(inItemData, icon, OnSpriteLoaded);
    }

    public void SetNavigation(Navigation.Mode inMode)
    {
        _uiNavigation.mode = inMode;
        if (toggle != null)
            toggle.navigation = _uiNavigation;
    }

    public void DestroyFromPool()
    {
        UIManager.Instance.MemoryPool.Release(this);
    }
}
