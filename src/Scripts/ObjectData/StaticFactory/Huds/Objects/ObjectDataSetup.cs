using TalneRex.Data;

// Binds a world item and its runtime data to the item's static record, and lets them go again.
public static class ObjectDataSetup
{
    public static void SetupObject(ItemData inData, Item inItem)
    {
        SRItem record = inItem.SDRecord;
        ItemData data = inData ?? Create(record);
        data.ResetRecord(record);
        data.ResetItem(inItem);
        if (data._durability <= 0f && record != null)
            data._durability = record.durabilityMax;
        data._position = inItem.transform.position;
        data._rotation = inItem.transform.rotation;
        inItem._data = data;
    }

    public static void ClearObject(ItemData inData)
    {
        if (inData != null)
            inData.ResetItem(null);
    }

    // The data kind of the record's kind of item: every kind the records hold.
    public static ItemData Create(SRItem inRecord)
    {
        switch (inRecord)
        {
            case SRMelee _: return new MeleeData();
            case SRRange _: return new RangeData();
            case SRGrapplingHook _: return new GrapplingHookData();
            case SRProjectile _: return new ProjectileData();
            case SRConsumable _: return new ConsumableData();
            case SRCraftMaterial _: return new CraftMaterialData();
            case SROutfit _: return new OutfitData();
            case SRChest _: return new ChestData();
            default: return new ItemData();
        }
    }
}
