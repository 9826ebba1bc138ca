using UnityEngine;

// The Controls objects by name, or made from the prefab of that name (InGameMode takes the "GameSetting" ones).
public class ControlsCache
{
    public static ControlsCache _instance;
    public static ControlsCache Instance => _instance ?? (_instance = new ControlsCache());

    public Controls Find(string inName)
    {
        foreach (Controls controls in Object.FindObjectsOfType<Controls>())
            if (controls.name == inName || controls.name == inName + "(Clone)")
                return controls;
        return null;
    }
}
