using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;
using UnityEngine.Events;
using TalneRex.Data;
using System;

namespace TalneRex.UI
{
    public partial class UIUtility
    {
        public static readonly Color NoColor = new Color(0.1607843f, 0.1607843f, 0.1607843f, 0.445f);
        /// <summary>
        /// A convenient scriptable for getting icon using path with resourceKey and proper reference count.
        /// </summary>
        /// <param name="inSpritePath">The path where the Sprite is located</param>
        /// <param name="itemIcon">The UI Image Icon to get the icon</param>
        /// <param name="inCallback">The callback after we finish getting the icon.</param>
        /// <returns></returns>
        public static Manager.AddressableCount<Sprite> IconAddResourceReferenceAsync(string inSpritePath, Image itemIcon, Action<Manager.AddressableCount<Sprite>> inCallback)
        {
            Manager.AddressableCount<Sprite> tempAddress = new Manager.AddressableCount<Sprite>();
            Addressables.LoadAssetAsync<Sprite>(inSpritePath).Completed += (handle) => 
            {
                tempAddress.sprite = handle.Result;
                itemIcon.sprite = handle.Result;

                inCallback?.Invoke(tempAddress);
            };
            return tempAddress;
        }

        /// <summary>
        /// (Deprecated) after the local database updated with new structure, no one is using this but it's provide a convenient way
        /// to get the item icon references.
        /// </summary>
        /// <param name="itemData">ItemData</param>
        /// <param name="itemIcon">UI Image Icon</param>
        /// <param name="inCallback">Callback after completed load.</param>
        /// <returns></returns>
        public static Manager.AddressableCount<Sprite> IconAddReferenceAsync(ItemData itemData, Image itemIcon, Action<Manager.AddressableCount<Sprite>> inCallback)
        {
            return IconAddResourceReferenceAsync(itemData.SpritePath, itemIcon, inCallback);
        }

        /// <summary>
        /// A new structure to support getting the icon references.
        /// </summary>
        /// <param name="inType">The type of staticData we are looking for (use StaticDataType.???)</param>
        /// <param name="inID">ID of our static data</param>
        /// <param name="inCallback">Callback after we get the icon</param>
        /// <returns></returns>
        public static Manager.AddressableCount<Sprite> IconAddReferenceAsync(StaticDataType inType, string inID, Action<Manager.AddressableCount<Sprite>> inCallback)
        {
            return IconAddResourceReferenceAsync(GetStaticDataTypePath(inType, inID), LocalizationManager.Instance._itemIcon, inCallback);
        }

        /// <summary>
        /// Debug UI for now, create a string of star for showing the amount of star of the item.
        /// </summary>
        /// <param name="inDamage"></param>
        /// <returns></returns>
        public static string GetDamageStars(float inDamage)
        {
            string damageStars = "";
            int numOfStars = (int)inDamage;

            for (int i = 0; i < numOfStars; ++i)
            {
                damageStars = damageStars + "* ";
            }

            return damageStars;
        }

        /// <summary>
        /// Populate and show the grid squares 
        /// </summary>
        /// <param name="ioGridSquareList"></param>
        /// <param name="inGridSquarePrefab"></param>
        /// <param name="inItems"></param>
        /// <param name="inBetterToggleGroup"></param>
        /// <param name="inContent"></param>
        /// <param name="inSlotAmount"></param>
        /// <param name="checkIfItemNull">If itemdata is null, don't show this grid square</param>
        public static void PopulateGridSquares(List<InventoryGridSquare> ioGridSquareList,
                                               InventoryGridSquare inGridSquarePrefab,
                                               List<InventorySlot> inItems,
                                               BetterToggleGroup inBetterToggleGroup,
                                               UnityAction<MultiImageToggle> inOnHighlighted,
                                               RectTransform inContent,
                                               int inSlotAmount,
                                               bool checkIfItemNull = false,
                                               bool inTurnOffNavigation = false)
        {
            for (int i = 0; i < inSlotAmount; ++i)
            {
                InventoryGridSquare squareSlot;
                bool doesItemExist = i < ioGridSquareList.Count;
                if (doesItemExist)
                {
                    // If the grid squares is available, use that slot instead.
                    squareSlot = ioGridSquareList[i];
                }
                else
                {
                    // Duplicate grid squares and put them under the inContents (choice parents)
                    squareSlot = UIManager.Instance.MemoryPool.InstantiateObject(inGridSquarePrefab, inContent);
                    
                }

                // If we have passed inItems, put the respective items to their slots.
                if (i < inItems.Count)
                {
                    InventorySlot itemData = inItems[i];

                    if (doesItemExist)
                    {
                        squareSlot.ItemAssignSprite(itemData.item);
                        squareSlot._inventorySlot.item = itemData.item;
                        squareSlot._inventorySlot.augments.Clear();
                        squareSlot._inventorySlot.augments = new List<InventorySlot>(itemData.augments);
                        squareSlot.ItemAssignSprite(itemData.item);
                    }
                    else
                    {
                        squareSlot.MainToggle.group = inBetterToggleGroup;
                        squareSlot.MainToggle.OnHighlighted.AddListener(inOnHighlighted);

                        squareSlot._uiNavigation.mode = Navigation.Mode.None;
                        squareSlot._itemTooltip._disableElementName = true;

                        squareSlot.ItemAssignSprite(itemData.item);
                        squareSlot._inventorySlot.item = itemData.item;
                        squareSlot._inventorySlot.augments.Clear();
                        squareSlot._inventorySlot.augments = new List<InventorySlot>(itemData.augments);
                        squareSlot.ItemAssignSprite(itemData.item);
                    }
                }
                else
                {
                    if (doesItemExist)
                    {
                        if (checkIfItemNull)
                        {
                            ioGridSquareList[i].ItemAssignSprite(null);
                        }
                    }
                    else
                    {
                        squareSlot.ItemAssignSprite(null);
                        squareSlot.MainToggle.group = inBetterToggleGroup;
                        squareSlot.MainToggle.OnHighlighted.AddListener(inOnHighlighted);

                        squareSlot._itemTooltip._disableElementName = true;

                    }
                }

                if (!doesItemExist)
                {
                    // Don't forget to add this to the ioGridSquare for remembering and management.
                    ioGridSquareList.Add(squareSlot);

                    // Set the navigation for the grid squares.
                    if (inTurnOffNavigation == false && i > 0)
                    {
                        ioGridSquareList[i - 1].SetNavigation(Navigation.Mode.Automatic);
                    }
                    else
                    {
                        squareSlot._uiNavigation.mode = Navigation.Mode.None;
                    }
                }
            }
        }
        /// <summary>
        /// Put them back to memory pool (cleanup)
        /// </summary>
        /// <param name="ioInventoryGridSquares"></param>
        /// <param name="inBetterToggleGroup"></param>
        /// <param name="inOnHighlighted"></param>
        public static void UnPopulateGridSquares(List<InventoryGridSquare> ioInventoryGridSquares, BetterToggleGroup inBetterToggleGroup, UnityAction<MultiImageToggle> inOnHighlighted)
        {
            for (int i = 0; i < ioInventoryGridSquares.Count; ++i)
            {
                for (int j = 0; j < inBetterToggleGroup._toggle.Count; ++j)
                {
                    MultiImageToggle toggle = inBetterToggleGroup._toggle[j];
                    if (toggle == ioInventoryGridSquares[i].MainToggle)
                        continue;

                    toggle.OnHighlighted.RemoveListener(inOnHighlighted);
                    toggle.OnHighlighted.RemoveAllListeners();
                }
                ioInventoryGridSquares[i].DestroyFromPool();
            }
        }

        /// <summary>
        /// Add a new Stat into the parent
        /// </summary>
        /// <param name="inPrefab">Prefab</param>
        /// <param name="inSprite">Sprite</param>
        /// <param name="inStatDisplay">StatDisplay to be added to parent</param>
        /// <param name="inAmount">Amount to be displayed.</param>
        /// <param name="inStatsContent">Parent</param>
        /// <param name="ioCurrentStatsDisplay">The current Stat Display list to be added the new statDisplay</param>
        /// <returns></returns>
        public static StatDisplay AddStatDisplay(StatDisplay inPrefab, Manager.AddressableCount<Sprite> inSprite, PassiveType inPassiveType,float inAmount, RectTransform inStatsContent, List<StatDisplay> ioCurrentStatsDisplay)
        {
            StatDisplay statDisplay = UIManager.Instance.MemoryPool.InstantiateObject(inPrefab, inStatsContent);
            statDisplay.image.sprite = inSprite.sprite;
            statDisplay._tooltipElement.sprite = inSprite.sprite;
            statDisplay._tooltipElement.name = inPassiveType.ToString();
            statDisplay.StatAmount = inAmount;
            statDisplay._increased = false;
            statDisplay.ShowStat();

            ioCurrentStatsDisplay.Add(statDisplay);

            return statDisplay;
        }

        /// <summary>
        /// Get the index of the slot where the itemData's index is at.
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="itemData"></param>
        /// <returns></returns>
        public static int GetItemSlotIndex(List<InventorySlot> datas, ItemData itemData)
        {
            int foundIndex = 0;
            for (int i = 0; i < datas.Count; ++i)
            {
                if (datas[i].item == itemData)
                    return i;
            }
            return foundIndex;
        }

        /// <summary>
        /// Check if this list have men that works as breadcrumbs
        /// </summary>
        /// <param name="inItemData"></param>
        /// <returns></returns>
        public static bool DoesItemDataListHaveBreadcrumbs(List<InventorySlot> inItemData)
        {
            for (int i = 0; i < inItemData.Count; ++i)
            {
                if (inItemData[i].item != null)
                    return true;
            }
            return false;
        }

        public static bool DoesItemDataListHaveBreadcrumbs(List<List<ProjectileData>> inProjectileData)
        {
            for (int i = 0; i < inProjectileData.Count; ++i)
            {
                for (int j = 0; j < inProjectileData[i].Count; ++j)
                {
                    if (inProjectileData[i][j] != null)
                        return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Debug Method to get the ItemData at index from a list of InventorySlot
        /// </summary>
        /// <param name="inSlots"></param>
        /// <param name="inIndex"></param>
        /// <returns></returns>
        public static ItemData GetItemData(List<InventorySlot> inSlots, int inIndex)
        {
            if (inIndex == -1)
                return null;

            return inSlots[inIndex].item;
        }
        /// <summary>
        /// Debug Method to get the InventorySlot at index from a list of InventorySlot
        /// </summary>
        /// <param name="inSlots"></param>
        /// <param name="inIndex"></param>
        /// <returns></returns>
        public static InventorySlot GetInventorySlot(List<InventorySlot> inSlots, int inIndex)
        {
            if (inIndex == -1)
                return null;

            return inSlots[inIndex];
        }
    }
}
