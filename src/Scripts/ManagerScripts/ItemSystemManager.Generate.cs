using TalneRex.Data;
using UnityEngine;

public partial class ItemSystemManager
{
    // A new item of the record, put into the world at the position.
    public ItemData GenerateItem(StaticDataType inType, string inID, Vector3 inPosition)
    {
        ItemData data = GameData.CreateItem(inID);
        data.Position = inPosition;
        DataHandler.Instance.CreateObjectData(data);
        return data;
    }
}
