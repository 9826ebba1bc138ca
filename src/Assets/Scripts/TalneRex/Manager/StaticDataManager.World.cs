using TalneRex.Data;

namespace TalneRex.Manager
{
    // What the world's saves ask of the static data: the runtime data of a saved object or spawner.
    public static class StaticDataManagerWorld
    {
        // The runtime data of a saved world object, by the table its record is in; false when no table knows the ID.
        public static bool GetDataType(this StaticDataManager inManager, string inID, out ObjectData outData)
        {
            StaticRecord record = StaticDataManager.GetItemData<StaticRecord>(inID);
            outData = record == null ? null : record is SRChest ? new ChestData() : new ItemData();
            if (outData != null)
                outData._resourcesPath = inID;
            return outData != null;
        }

        public static ObjectSpawner MakeObjectSpawner(this StaticDataManager inManager, string inID)
        {
            return string.IsNullOrEmpty(inID) ? null : new ObjectSpawner(inID);
        }
    }
}
