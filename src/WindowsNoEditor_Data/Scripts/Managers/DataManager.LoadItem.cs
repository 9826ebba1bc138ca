using System;
using TalneRex.Data;
using TalneRex.Mechanism.Inventory.General;
using UnityEngine;

namespace TalneRex.Manager
{
    public partial class DataManager
    {
        // A new item of the record, spawned where the transform is once its prefab has loaded; its data's item-loaded event hands it over.
        public static void LoadItemWithItemDataEvent(Transform inAt, StaticDataType inType, string inID, Action<Item, bool> inLoaded)
        {
            SRItem record = StaticDataManager.GetItemData<SRItem>(inID);
            ItemData data = ObjectDataSetup.Create(record);
            data.ResetRecord(record);
            data._resourcesPath = inID;
            data.Position = inAt.position;
            data.Rotation = inAt.rotation;
            data.onItemLoaded += inLoaded;

            CommonAsync.LoadAsync<Item>(data.prefab, inAt.GetComponent<MonoBehaviour>(), (pool, prefab) =>
            {
                Item item = pool.Spawn(prefab.transform, data.Position, data.Rotation).GetComponent<Item>();
                ObjectDataSetup.SetupObject(data, item);
                data.OnItemLoaded(item, true);
            });
        }
    }
}
