/*
 * Crafting-material pickup that looks up its SRCraftMaterial record by static ID, caches its
 * CraftMaterialData, and clears that cache on ResetData.
 */
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;

public class CraftMaterial : InteractableItem
{
    public SRCraftMaterial         _sdRecord;
    public CraftMaterialData       _data;
    public CraftMaterialData Data => _data != null ? _data : _data = base.Data as CraftMaterialData;

    public override void ProcessStaticID()
    {
        base.ProcessStaticID();
        
        _sdRecord = StaticDataManager.GetItemData<SRCraftMaterial>(staticDataID);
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
