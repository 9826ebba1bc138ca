/*
 * Models one inventory place holding a stack of items, and turns whole tabs of such places to and
 * from save entries. An item enters through TransferItems, which fills an empty slot, appends it
 * to the stack, or adds its quantity to the slot's first item. Each stacked item carries a
 * _stackIndex equal to its list position, and the remove methods keep it so. SaveData and the tab
 * Load extension form a pair: one entry per slot whose quantity is the stack length, rebuilt as
 * that many fresh items.
 */
using System;
using System.Collections.Generic;
using TalneRex.Manager;
using UnityEngine;

namespace TalneRex.Data
{
    public class InventorySlot
    {
        /// <summary>
        /// Always the first entry of _items, or null once the stack empties; the remove methods
        /// reset it from ObjectData.
        /// </summary>
        public ItemData _item;
        /// <summary>
        /// The stack itself; each entry's _stackIndex must equal its position here.
        /// </summary>
        public List<ItemData> _items = new List<ItemData>();
        public List<InventorySlot> augments = new List<InventorySlot>();
        public GameObject _gameObject;

        // The slot's object in the inventory: switched on while the slot can be used (a worn bag switches on its slots).
        public GameObject gameObject => _gameObject != null ? _gameObject : (_gameObject = new GameObject("InventorySlot"));

        public InventorySlot() { }

        /// <summary>
        /// Goes through TransferItems, so a null item leaves the slot empty.
        /// </summary>
        public InventorySlot(ItemData inData)
        {
            TransferItems(inData);
        }

        /// <summary>
        /// The number of stacked entries, not the sum of their quantities.
        /// </summary>
        public int Count
        {
            get => _items.Count;
        }

        // The item that stands for the slot (the first of its stack).
        public ItemData item
        {
            get => _item;
            set => _item = value;
        }

        public ItemData ObjectData => _items.Count > 0 ? _items[0] : null;

        // Moves into this slot's item as much of the given item's quantity as the slot still stacks; returns how much moved.
        public int StackToPartialSlot(ItemData inData)
        {
            if (_item == null || inData == null || _item == inData || _item.Id != inData.Id)
                return 0;
            // Free room is capped at zero, so an overfull item takes nothing; e.g. stackable 10,
            // count 7, offered 5 gives 3.
            int moved = Mathf.Min(Mathf.Max(_item._stackAble - _item.Count, 0), inData.Count);
            _item.Count += moved;
            return moved;
        }

        // Puts the item into the slot: it takes an empty slot, joins the stack, or tops up the slot's item. False when it does not fit.
        public bool TransferItems(ItemData inData)
        {
            // CanAdd below would dereference a null item.
            if (inData == null)
                return false;
            if (_items.Count == 0)
            {
                inData._stackIndex = 0;
                _item = inData;
                _items.Add(inData);
                return true;
            }
            // Appending comes first; the quantity top-up is the fallback.
            if (AddItemData(inData))
                return true;
            // With the numbers above, 2 stay behind and the call returns false.
            inData.Count -= StackToPartialSlot(inData);
            return inData.Count <= 0;
        }

        /// <summary>
        /// The limit is the incoming item's _stackAble, and only an item not already stacked
        /// elsewhere (index 0) may join.
        /// </summary>
        public bool CanAdd(ItemData inData)
        {
            return null != _item && _item.Id == inData.Id
                && Count < inData._stackAble && inData._stackIndex==0;
        }

        public bool AddItemData(ItemData inData){
            if(CanAdd(inData)){
                inData._stackIndex = _items.Count;
                _items.Add(inData);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false without changes if the item is not in this stack.
        /// </summary>
        public bool RemoveItemData(ItemData inData){
            int itemIndex = _items.IndexOf(inData);

            if(itemIndex < 0){
                return false;
            }

            // Later entries move down one place, so their indices drop by one; removing position 1
            // of three turns index 2 into 1.
            for(int i = itemIndex+1; i < _items.Count; i++){
                _items[i]._stackIndex--;
            }

            bool removed = _items.Remove(inData);
            // Keeps _item on the new first entry, or null if the stack is now empty.
            _item = ObjectData;
            return removed;
        }

        /// <summary>
        /// The index must be within the stack; there is no bounds check before RemoveAt.
        /// </summary>
        public bool RemoveItemData(int inStackIndex){
            int itemIndex = inStackIndex;

            for(int i = itemIndex+1; i < _items.Count; i++){
                _items[i]._stackIndex--;
            }

            _items.RemoveAt(itemIndex);
            _item = ObjectData;

            return true;
        }

        public void Clear(){
            _items.Clear();
            _item = null;
        }

        public int GetItemStackIndex(ItemData inItemData){
           return _items.IndexOf(inItemData);
        }

        public ItemData GetItemData(int inStackIndex){
            return _items[inStackIndex];
        }

        // The whole slot in one save entry: its item and how many it stacks.
        public ItemSave SaveData(){
            if(_item == null){
                return null;
            }
            ItemSave save = new ItemSave(_item);
            save._stackIndex = 0;
            // Counts entries, so per-item quantities are not kept in this entry.
            save._quantity = _items.Count;
            return save;
        }

        /// <summary>
        /// Returns the slot itself so a load can be chained.
        /// </summary>
        public InventorySlot Load(ItemData inData){
            Clear();
            TransferItems(inData);
            return this;
        }

        /// <summary>
        /// Needs a non-empty slot and an existing entry at ioIndex; the array must have room for
        /// every stacked item.
        /// </summary>
        public void Save(ItemSave[] ioItemSave, ref int ioIndex){
            ItemSave lItemSave = ioItemSave[ioIndex];

            lItemSave._stackIndex = _item._stackIndex;
            lItemSave._quantity = _items.Count;

            ioIndex++;

            for(int i = 0; i < _items.Count;i++){
                ItemData lItem = _items[i];
                if(lItem._stackIndex>0){
                    // ioIndex has already moved past the slot's own entry, so the item at position
                    // i lands at the start index plus i.
                    ioItemSave[ioIndex+i-1] = new ItemSave(lItem);
                }
            }

            // Net advance equals the stack length: starting at 4 with three items, entries 4 to 6
            // are written and ioIndex ends at 7.
            ioIndex += _items.Count - 1;
        }
    }

    public static class InventorySlotExtensions
    {
        /// <summary>
        /// Empty or null slots never match; the result is null if none does.
        /// </summary>
        public static InventorySlot FindSlot(this List<InventorySlot> inTab, Predicate<InventorySlot> inMatch)
        {
            return inTab.Find(x => x != null && x.ObjectData != null && inMatch(x));
        }

        // How many items the matching slots hold together.
        public static int FindQuantity(this List<InventorySlot> inTab, Predicate<InventorySlot> inMatch)
        {
            int quantity = 0;
            foreach (InventorySlot slot in inTab)
            {
                // Unlike Count, this adds every stacked item's own quantity.
                if (slot == null || slot.ObjectData == null || !inMatch(slot))
                    continue;
                foreach (ItemData item in slot._items)
                    quantity += item.Count;
            }
            return quantity;
        }

        // Rebuilds a tab from its save entries (one per slot, null for an empty place).
        public static void Load(this List<InventorySlot> ioTab, ItemSave[] inSaves)
        {
            // The tab is emptied even when there is nothing to load.
            ioTab.Clear();
            if (inSaves == null)
                return;
            foreach (ItemSave save in inSaves)
            {
                // A null entry keeps its place so slot positions match the save.
                if (save == null)
                {
                    ioTab.Add(null);
                    continue;
                }
                SRItem record = StaticDataManager.GetItemData<SRItem>(save[SaveKeys.DataID]);
                InventorySlot slot = new InventorySlot();
                // At least one item is built, so a quantity of 0 still yields a one-item slot.
                for (int i = 0; i < Mathf.Max(save._quantity, 1); i++)
                {
                    ItemData data = new ItemData();
                    data.ResetRecord(record);
                    data._resourcesPath = save[SaveKeys.DataID];
                    // The first item goes through TransferItems so the slot's _item and index 0
                    // are set.
                    if (i == 0)
                    {
                        slot.TransferItems(data);
                        continue;
                    }
                    // The rest are appended directly, skipping CanAdd's stack limit; quantity 3
                    // gives indices 0, 1 and 2.
                    data._stackIndex = slot._items.Count;
                    slot._items.Add(data);
                }
                ioTab.Add(slot);
            }
        }
    }
}
