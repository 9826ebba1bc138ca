/*
 * Objects add themselves on enable and remove themselves on disable. The indexer returns null for
 * a null, unknown or destroyed entry.
 */
using System.Collections.Generic;
using UnityEngine;

// The destructible objects in play, found by their game object.
public class DestructionMgr
{
    public static readonly DestructionMgr Instance = new DestructionMgr();

    public Dictionary<GameObject, DestructibleObject> _objects = new Dictionary<GameObject, DestructibleObject>();

    public DestructibleObject this[GameObject inObject]
    {
        get
        {
            DestructibleObject d;
            return inObject != null && _objects.TryGetValue(inObject, out d) && d != null ? d : null;
        }
    }

    public void Register(DestructibleObject inObject) { _objects[inObject.gameObject] = inObject; }

    public void Unregister(DestructibleObject inObject)
    {
        DestructibleObject d;
        // The entry is removed only while it still holds this component, so a later registration
        // under the same game object is kept.
        if (_objects.TryGetValue(inObject.gameObject, out d) && d == inObject)
            _objects.Remove(inObject.gameObject);
    }
}
