/*
 * Runs a quick-select window for an inventory category. StartHotSwap records the category, resets
 * the animation timers and activates the object. Update then fades the background dim in and
 * slides the content from startPosition toward endPosition along slideWindow. EndHotSwap sets
 * _ending, and Update plays the slide back over endTime and then deactivates the object.
 * ChangeSelectedIndex and SetLinkHighlights change what is selected or shown, and
 * UpdateSelectedIndex writes _selectedIndex into the player's activeItemList and resets the
 * attack's firing timer. The flags _active and _ending and the two timers are the state that these
 * methods share.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TalneRex;
using TalneRex.Data;

namespace TalneRex.UI
{
    public class HotSwapMenu : UIWindow
    {
        public GameObject meleeWeaponIcon;
        public GameObject bowIcon;
        public GameObject arrowIcon;
        public GameObject grapplingHookIcon;
        public BetterToggleGroup hotSwapToggleGroup;
        public InventoryGridSquare inventoryGridSquarePrefab;
        public RectTransform hotSwapContent;
        /// <summary>
        /// Ordered as GetComponentsInChildren returns the squares; UpdateSelectedIndex indexes it
        /// by category number.
        /// </summary>
        public List<InventoryGridSquare> _inventoryGridSquares = new List<InventoryGridSquare>();
        [Tooltip("We hold how many seconds to bring up this hot swap menu. Otherwise we just switch weapon weapon.")]
        public float holdToActiveTime;

        public Image backgroundDim;
        public float fadeInTime;
        public float _curFadeInTime;
        public Color backgroundFullDim;
        /// <summary>
        /// Alpha-0 copy of the dim Image's starting colour, used as the transparent end of the
        /// fade.
        /// </summary>
        public Color _invis;
        public float endTime;
        public float _curEndTime;

        [Tooltip("Y axis is position 0-1, X axis is time.")]
        public AnimationCurve slideWindow;
        public Vector2 startPosition;
        public Vector2 endPosition;
        public bool _ending;

        public bool _active;
        public bool Active
        {
            get
            {
                return _active;
            }
        }

        public List<InventorySlot> _currentDatas;
        public InventoryTabType _currentType;
        public InventoryTabType CurrentType
        {
            get
            {
                return _currentType;
            }
        }

        /// <summary>
        /// Position within the current category; for Weapons 0, 1 and 2 map to melee, bow and
        /// throwing weapon.
        /// </summary>
        public int _selectedIndex;

        public override void Awake()
        {
            base.Awake();

            InventoryGridSquare[] squares = GetComponentsInChildren<InventoryGridSquare>();
            for(int i = 0; i < squares.Length; ++i)
            {
                InventoryGridSquare square = squares[i];
                // Each square's index is its position in the list; row = floor(index * 0.25) gives
                // four squares per row, e.g. index 5 goes to row 1.
                square.index = _inventoryGridSquares.Count;
                square.row = Mathf.FloorToInt(square.index * 0.25f);
                _inventoryGridSquares.Add(square);
                square.hotSwapping = true;
            }
            _invis = new Color(backgroundDim.color.r, backgroundDim.color.g, backgroundDim.color.b, 0);
        }

        /// <summary>
        /// Only moves and clamps the index; nothing is written to the inventory until
        /// UpdateSelectedIndex runs.
        /// </summary>
        public void ChangeSelectedIndex(int change)
        {
            switch(_currentType)
            {
                case InventoryTabType.Weapons:
                    {
                        _selectedIndex += change;
                        // Weapons has three fixed slots, so the index is clamped to 0..2.
                        if(_selectedIndex > 2)
                            _selectedIndex = 2;
                        else if(_selectedIndex < 0)
                            _selectedIndex = 0;
                        break;
                    }
                default:
                    {
                        _selectedIndex += change;
                        // Here change is reused to hold the category's item count. For example, 5
                        // items with index 4 and change +1 gives 5 >= 5, which clamps back to 4.
                        // With an empty category the first branch sets the index to -1.
                        change = Player.Instance.inventory.GetItemsInACategory(_currentType).Count;
                        if(_selectedIndex >= change)
                            _selectedIndex = change - 1;
                        else if(_selectedIndex < 0)
                            _selectedIndex = 0;
                        break;
                    }
            }
        }

        public void StartHotSwap(InventoryTabType type)
        {
            // Zeroing both timers makes Update replay the fade-in from the start, even when the
            // window is reopened while it is still closing.
            _curEndTime = 0;
            _curFadeInTime = 0;

            hotSwapContent.anchoredPosition = startPosition;
            _currentType = type;
            _currentDatas = Player.Instance.inventory.GetItemsInACategory(type);
            switch(type)
            {
                case InventoryTabType.Weapons:
                    {
                        // Only Weapons applies the stored selection at once, with a forced
                        // weapon-switch tween.
                        UpdateSelectedIndex(true);
                        break;
                    }
            }

            // The object has to be reactivated here because Update deactivates it at the end of
            // the closing animation.
            gameObject.SetActive(true);
            _ending = false;
            _active = true;
        }

        public void SetLinkHighlights(int index)
        {
            switch(_currentType)
            {
                case InventoryTabType.Weapons:
                    {
                        meleeWeaponIcon.SetActive(false);
                        bowIcon.SetActive(false);
                        arrowIcon.SetActive(false);
                        grapplingHookIcon.SetActive(false);
                        // The firing timer is zeroed here, and UpdateSelectedIndex then sets it to
                        // 0.25 if the category is within activeItemList.
                        Player.Instance.playerAttackV2.fireConfig.firingTimer = 0;
                        // Index 0 shows the melee icon, 1 the bow and 2 the arrow; any other value
                        // leaves all four icons hidden.
                        switch(index)
                        {
                            case 0:
                                {
                                    meleeWeaponIcon.SetActive(true);
                                    break;
                                }
                            case 1:
                                {
                                    bowIcon.SetActive(true);
                                    break;
                                }
                            case 2:
                                {
                                    arrowIcon.SetActive(true);
                                    break;
                                }
                        }
                        break;
                    }
            }

            // This writes _selectedIndex, not the index passed in.
            UpdateSelectedIndex();
        }

        public virtual void Update()
        {
            if(_active)
            {
                if(!_ending)
                {
                    // t = elapsed / fadeInTime. The frame that crosses fadeInTime gives t >= 1,
                    // which both Lerps clamp, so the dim and the position finish exactly at their
                    // end values.
                    if(_curFadeInTime < fadeInTime)
                    {
                        _curFadeInTime += Time.deltaTime;

                        backgroundDim.color = Color.Lerp(_invis, backgroundFullDim, _curFadeInTime / fadeInTime);
                        // The curve is sampled at t divided by the time of its last key. For
                        // example, elapsed 0.1 of a fadeInTime of 0.2, with the last key at 1,
                        // samples the curve at 0.5.
                        hotSwapContent.anchoredPosition = Vector2.Lerp(startPosition, endPosition, slideWindow.Evaluate(_curFadeInTime / fadeInTime / slideWindow.keys[slideWindow.keys.Length - 1].time));
                    }
                }
                else
                {
                    if(_curEndTime < endTime)
                    {
                        _curEndTime += Time.deltaTime;
                        if(_curEndTime < fadeInTime)
                        {
                            backgroundDim.color = Color.Lerp(backgroundFullDim, _invis, _curEndTime / endTime);
                        }
                        // Mirrors the fade-in: the same curve over endTime, lerping from
                        // endPosition back to startPosition.
                        hotSwapContent.anchoredPosition = Vector2.Lerp(endPosition, startPosition, slideWindow.Evaluate(_curEndTime / endTime / slideWindow.keys[slideWindow.keys.Length - 1].time));
                    }
                    else
                    {
                        // Reached on the frame after the end timer passes endTime. Clearing
                        // _active stops Update from doing anything until StartHotSwap runs again.
                        _active = false;
                        gameObject.SetActive(false);
                    }
                }
            }
        }

        public void UpdateSelectedIndex(bool inForceUpdate = false)
        {
            // activeItemList is indexed by category number and holds each category's selected
            // slot; categories beyond its length are ignored.
            if((int)_currentType < Player.Instance.inventory.activeItemList.Length)
            {
                Player.Instance.inventory.activeItemList[(int)_currentType] = _selectedIndex;
                Player.Instance.playerAttackV2.fireConfig.firingTimer = 0.25f;
                Player.Instance.playerAttackV2._currentlyEquipedWeapon = -1;
                // The grid square at the category's own position shows the selection decorator.
                _inventoryGridSquares[(int)_currentType]._selectedDecorator.SetActive(true);
                switch(_currentType)
                {
                    case InventoryTabType.Weapons:
                        {
                            switch(_selectedIndex)
                            {
                                case 0:
                                    {
                                        // The weapon tween only plays when forced, which
                                        // StartHotSwap does; calls through SetLinkHighlights
                                        // record the index without tweening.
                                        if(inForceUpdate)
                                            Player.Instance.TweenWeaponSwitch(PlayerAttackEquipment.MELEE);
                                        break;
                                    }
                                case 1:
                                    {
                                        if(inForceUpdate)
                                            Player.Instance.TweenWeaponSwitch(PlayerAttackEquipment.BOW);
                                        break;
                                    }
                                case 2:
                                    {
                                        if(inForceUpdate)
                                            Player.Instance.TweenWeaponSwitch(PlayerAttackEquipment.THROWING_WEAPON);
                                        break;
                                    }
                            }
                            break;
                        }


                }
            }
        }

        public void EndHotSwap()
        {
            // Only sets a flag; Update plays the closing animation. The end timer is reset only by
            // StartHotSwap, so calling this again does not restart the closing animation.
            _ending = true;
        }
    }
}
