// Each triangle's painted areas: one bit per reserve area (the first ReserveAreaCount bits), then the trigger areas, then the camera areas.
public partial class CollisionArea
{
    /// <summary>
    /// Out-of-range indices and a missing areas array give 0, so every query below reads them as
    /// nothing painted.
    /// </summary>
    public ulong Details(int inTriangleIndex)
    {
        return areas != null && inTriangleIndex >= 0 && inTriangleIndex < areas.Length ? areas[inTriangleIndex] : 0UL;
    }

    public bool Contain(int inTriangleIndex, int inBit)
    {
        return (Details(inTriangleIndex) & (1UL << inBit)) != 0;
    }

    public bool Contain(int inTriangleIndex, int inArea, ReserveArea inReserve)
    {
        switch (inReserve)
        {
            case ReserveArea.Trigger: return Contain(inTriangleIndex, ReserveAreaCount + inArea);
            // Camera bits sit past both reserve and trigger bits: with ReserveAreaCount 4 and
            // TriggerAreaCount 8, camera area 2 is bit 14.
            case ReserveArea.CameraArea: return Contain(inTriangleIndex, ReserveAreaCount + TriggerAreaCount + inArea);
            // Any other reserve value is used as its own mask within the reserve bits.
            default: return (Details(inTriangleIndex) & (ulong)inReserve) != 0;
        }
    }

    public ReserveArea GetReserveAreaDetails(int inTriangleIndex)
    {
        return (ReserveArea)(Details(inTriangleIndex) & ((1UL << ReserveAreaCount) - 1));
    }

    public TriggerArea GetTriggerAreaDetails(int inTriangleIndex)
    {
        // Shift then mask: word 0x30 with ReserveAreaCount 4 and TriggerAreaCount 8 gives 0x3,
        // trigger areas 0 and 1.
        return (TriggerArea)((Details(inTriangleIndex) >> ReserveAreaCount) & ((1UL << TriggerAreaCount) - 1));
    }

    public CameraArea GetCameraAreaDetails(int inTriangleIndex)
    {
        return (CameraArea)((Details(inTriangleIndex) >> (ReserveAreaCount + TriggerAreaCount)) & ((1UL << CameraAreaCount) - 1));
    }

    // True when the triangle has nothing painted of that kind.
    public bool IsNullDetails(int inTriangleIndex, ReserveArea inKind)
    {
        switch (inKind)
        {
            case ReserveArea.Trigger: return GetTriggerAreaDetails(inTriangleIndex) == 0;
            case ReserveArea.CameraArea: return GetCameraAreaDetails(inTriangleIndex) == 0;
            // Only the reserve bits of inKind are tested here.
            default: return (GetReserveAreaDetails(inTriangleIndex) & inKind) == 0;
        }
    }
}
