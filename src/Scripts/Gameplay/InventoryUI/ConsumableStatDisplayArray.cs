/*
 * Shows an item's icon in an inventory stat panel and can hide its stat rows. DisplayIcon looks up
 * the item by ID and registers SpriteLoaded on the item's sprite handle. SpriteLoaded assigns the
 * sprite when the handle reports it is loaded. The handle stays in _currentIcon only while that
 * load is pending, so OnDisable disposes a load that has not finished yet.
 */
using UnityEngine;
using UnityEngine.UI;
using TalneRex.Data;
using TalneRex.Manager;

namespace TalneRex.UI
{
    public class ConsumableStatDisplayArray : MonoBehaviour
    {
        public Image icon;
		public AddressableCount<Sprite> _currentIcon;

        public GameObject healthGO;
        public Image healthFill;

        public GameObject staminaGO;
        public Image staminaFill;

        public GameObject hungerGO;
        public Image hungerFill;

        public GameObject exhaustionGO;
        public Image exhaustionFill;

        public GameObject coldGO;
        public Image coldFill;

        public GameObject arrowsGO;
        public Text arrowsText;

        public void DisplayIcon(StaticDataType inType, string inID)
        {
            SRItem data = StaticDataManager.GetItemData<SRItem>(inID);
			// An item without an icon handle leaves the previously shown sprite untouched.
			if(data.icon != null)
			{
				// Stored before registering, so a disable that happens before the callback can
				// still dispose the handle.
				_currentIcon = data.icon;
				data.icon.RegisterLoadCallback(SpriteLoaded);
            }
        }

        public void OnDisable()
        {
            // After SpriteLoaded has run this is null, so a sprite that has already been shown is
            // not disposed here.
            _currentIcon?.Dispose();
        }

        public void HideAll()
        {
            healthGO?.SetActive(false);
            staminaGO?.SetActive(false);
            hungerGO?.SetActive(false);
            exhaustionGO?.SetActive(false);
            coldGO?.SetActive(false);
        }

        public void SpriteLoaded(AddressableCount<Sprite> inAddressableCount)
        {
            // overrideSprite takes precedence over the Image's own sprite, so the prefab's default
            // sprite stays assigned underneath.
            icon.overrideSprite = inAddressableCount.asset;
			inAddressableCount.RemoveLoadCallback(SpriteLoaded);
			// Unregistering and clearing the handle stops this panel from reacting to later loads
			// of the same handle.
			_currentIcon = null;
		}
    }
}
