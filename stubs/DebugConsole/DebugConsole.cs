// Stand-in for DebugConsole (the in-game log console asset): a console object in the scene keeps the lines logged to it; every line also goes to the log.
using System.Collections.Generic;
using UnityEngine;

public class DebugConsole : MonoBehaviour
{
    public static DebugConsole Instance;
    public List<string> lines = new List<string>();

    public static bool InstanceExists => Instance != null;

    public void Awake()
    {
        Instance = this;
    }

    public static void Log(string message)
    {
        Log(message, null);
    }

    public static void Log(string message, Object context)
    {
        Debug.Log(message, context);
        if (InstanceExists)
            Instance.lines.Add(message);
    }

    public static void Clear()
    {
        if (InstanceExists)
            Instance.lines.Clear();
    }
}
