using TalneRex.Agent;
using TalneRex.Data;
using TalneRex.Lib;
using TalneRex.Manager;
using UnityEngine;

public class CraftMaterial : InteractableItem
{
    public SRCraftMaterial         _sdRecord;
    public CraftMaterialData       _data;
    public CraftMaterialData Data => _data != null ? _data : _data = LocalSaveManager.GetData<CraftMaterialData>(id);

    public override void ProcessStaticID()
    {
        base.ProcessStaticID();
        
        _sdRecord = FindSRData<SRCraftMaterial>(id);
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
