using TalneRex.Data;
using TalneRex.Manager;

// The world's objects as saves and scene changes make, drop and keep them.
public partial class GameManager
{
    public ObjectData MakeWorldObject(string inRuleText, string inConditionStateText, string inID)
    {
        if (StaticDataManager.Instance == null || !StaticDataManager.Instance.GetDataType(inID, out ObjectData data))
            return null;
        data._ruleText = inRuleText;
        data._conditionStateText = inConditionStateText;
        return data;
    }

    // A destroyed object with a convert tag turns into the object the tag names, where it stood.
    public void ConvertObject(string inTag, ObjectData inData, string inNotFoundText)
    {
        if (StaticDataManager.Instance == null || !StaticDataManager.Instance.GetDataType(inTag, out ObjectData data))
        {
            UnityEngine.Debug.LogWarning(inNotFoundText + inTag);
            return;
        }
        data.Position = inData.Position;
        data.Rotation = inData.Rotation;
        data.SetSectorIndex(inData._sectorIndex, inData._sectorName);
        DataHandler.Instance.CreateObjectData(data);
    }

    public void DestroyWorldObject(ObjectData inData)
    {
        inData.RemoveFromInRange();
        inData.Destroy();
    }

    // The object leaves the world's range but is kept with the world's out of range objects.
    public void ConvertObject(ObjectData inData)
    {
        if (inData.CurrentLocation == ObjectData.Location.WorldInRange)
            inData.OnExitInRange();
        inData.CurrentLocation = ObjectData.Location.WorldOutOfRange;
        DataHandler.Instance.CreateObjectData(inData);
    }
}
