using UnityEngine;

// The parts of the player's body that the worn outfits cover, as bits of one mask.
public static class BodyMask
{
    public static int _mask;

    static BodyMask()
    {
        EngineLoop.AddReset(() => _mask = 0);
    }

    public static int Mask => _mask;

    // Covers the parts of the mask; false when they were all covered already.
    public static bool TryAdd(int inMask)
    {
        if ((_mask & inMask) == inMask)
            return false;
        _mask |= inMask;
        return true;
    }
}
