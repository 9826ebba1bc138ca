using System.Collections.Generic;
using UnityEngine;

namespace TalneRex.Data
{
    public class InventorySlot
    {
        public ItemData _item;
        public List<ItemData> _items;

        public int Count
        {
            get => _items.Count;
        }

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

        public bool RemoveItemData(ItemData inData){
            int itemIndex = _items.IndexOf(inData);

            if(itemIndex < 0){
                return false;
            }

            for(int i = itemIndex+1; i < _items.Count; i++){
                _items[i]._stackIndex--;
            }

            return _items.Remove(inData);
        }

        public bool RemoveItemData(int inStackIndex){
            int itemIndex = inStackIndex;

            for(int i = itemIndex+1; i < _items.Count; i++){
                _items[i]._stackIndex--;
            }

            _items.RemoveAt(itemIndex);

            return true;
        }

        public void Clear(){
            _items.Clear();
        }

        public int GetItemStackIndex(ItemData inItemData){
           return _items.IndexOf(inItemData);
        }

        public ItemData GetItemData(int inStackIndex){
            return _items[inStackIndex];
        }

        public void Save(ItemSave[] ioItemSave, ref int ioIndex){
            ItemSave lItemSave = ioItemSave[ioIndex];

            lItemSave._stackIndex = _item._stackIndex;
            lItemSave._quantity = _items.Count;

            ioIndex++;

            for(int i = 0; i < _items.Count;i++){
                ItemData lItem = _items[i];
                if(lItem._stackIndex>0){
                    ioItemSave[ioIndex+i-1] = new ItemSave(lItem);
                }
            }

            ioIndex += _items.Count - 1;
        }
    }
}
