using System.Linq;
using UnityEngine;

public static partial class WorldGlobal
{
    // The world's object of that name; with inIncludeInactive, one that is switched off is found too.
    public static GameObject FindGlobal(string inName, bool inIncludeInactive)
    {
        return Object.FindObjectsOfType<Transform>(inIncludeInactive).Select(t => t.gameObject).FirstOrDefault(go => go.name == inName);
    }
}
