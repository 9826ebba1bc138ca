/*
 * Inventory grid cell that holds references to its UI pieces, such as the icon, equip highlight,
 * stack text, tier stars and durability bars, and fills them from an item. Awake caches the
 * RectTransform and the UI manager. Populate assigns the item's sprite through ItemAssignSprite
 * and turns on the equip highlight when DataHandler reports the item equipped.
 */
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;
using UnityEngine.UI;
using TalneRex.UI;

public partial class InventoryGridSquare : MonoBehaviour
{
    public string id;
    public Image icon;
    public Image equipHighlight;
    public MultiImageToggle toggle;
    public Text stackText;
    public RectTransform tierStarContent;
    public Toggle[] tierStars;
    public GameObject breadcrumb;
    public GameObject upgradeReady;

    public Image[] durabilityBackgrounds;
    public Image[] durabilityFills;

    public GameObject meleeDamaged;
    public GameObject rangeDamaged;
    public GameObject grapplingHookDamaged;
    public Slider meleeDurability;
    public Slider rangeDurability;
    public Slider grapplingHookDurability;
    public Text damageText;
    public Color weaponBackgroundDefaultColor;
    public Color weaponBackgroundDamagedColor;


    [Header("Hot Swap")]
    public GameObject _selectedDecorator;
    [HideInInspector]
    public int index;
    [HideInInspector]
    public int row;
    [HideInInspector]
    public bool hotSwapping;

    public ItemData _itemData;
    public UIManager _uiMgr;
    [HideInInspector]
    public bool isLoading;

    public AddressableCount<Sprite> SpriteResource
    {
        get
        {
            return _spriteResource;
        }
        set
        {
            _spriteResource = value;
        }
    }

    public AddressableCount<Sprite> _spriteResource;
    public RectTransform CacheRect
    {
        get
        {
            return _cacheRect;
        }
    }
    
    public RectTransform _cacheRect;
    public void Awake()
    {
        // Cached once so that CacheRect doesn't call GetComponent on each use; it is null until
        // Awake has run.
        _cacheRect = GetComponent<RectTransform>();
        _uiMgr = UIManager.Instance;
    }

    public void Populate(ItemData inItemData)
    {
        ItemAssignSprite(inItemData);
        // Any location other than EquipLocationType.Invalid counts as equipped and shows the
        // highlight.
        equipHighlight.enabled = DataHandler.Instance.FindEquippedLocation(inItemData) != EquipLocationType.Invalid;
    }
    public void OnSpriteLoaded(AddressableCount<Sprite> inAddressableCount)
    {
        
    }
}
