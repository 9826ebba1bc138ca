// Stand-in for NGUI's EventDelegate: a method of a target component, called by its name.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;

    public bool Execute()
    {
        if (target == null || string.IsNullOrEmpty(methodName)) return false;
        var m = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
        m?.Invoke(target, null);
        return m != null;
    }

    public static void Execute(List<EventDelegate> list) { if (list != null) foreach (var d in list.ToArray()) d?.Execute(); }
}
