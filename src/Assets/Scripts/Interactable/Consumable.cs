using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;

public class Consumable : InteractableItem
{
    public SRConsumable         _sdRecord;
    public ConsumableData       _data;
    public ConsumableData Data => _data != null ? _data : _data = LocalSaveManager.GetData<ConsumableData>(id);

    public override void ProcessStaticID()
    {
        base.ProcessStaticID();
        
        _sdRecord = FindSRData<SRConsumable>(id);
    }

    public override void ResetData(ObjectData inData)
    {
        base.ResetData(inData);

        _data = default;
    }

    public override void Start()
    {
    }
}
