using TalneRex.Data.PublicEnum;
using TalneRex.Manager;
using UnityEngine;

// Small game-wide helpers.
public static class Tools
{
    // An id for a scene object: its type and its instance.
    public static string GetUniqueID(System.Type inType, Object inObject)
    {
        return inType.Name + "_" + inObject.GetInstanceID();
    }

    // Shakes the controller with the vibration setting named after the rumble type, from the source's place.
    public static void Rumble(Component inSource, RumbleType inType)
    {
        if (VibrationManager.Inst != null && inSource != null)
            VibrationManager.Inst.SetVibrationNoReturn(inType.ToString(), inSource.transform, null);
    }
}
