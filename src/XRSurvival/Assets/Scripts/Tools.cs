using TalneRex.Data.PublicEnum;
using TalneRex.Manager;
using UnityEngine;

// Small game-wide helpers.
public static class Tools
{
    // Shakes the controller with the vibration setting named after the rumble type, from the source's place.
    public static void Rumble(Component inSource, RumbleType inType)
    {
        if (VibrationManager.Inst != null && inSource != null)
            VibrationManager.Inst.SetVibrationNoReturn(inType.ToString(), inSource.transform, null);
    }
}
