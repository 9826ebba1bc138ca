/*
 * Hands out one shared instance per type, cached by Type. Components are found in the scene or
 * made on a new object that is kept across loads; other classes are built with new.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class SingletonManager
{
    static readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

    public static T Get<T>() where T : class, new()
    {
        // Under Unity's ==, a destroyed component compares equal to null, so it is looked up or
        // made again.
        if (_instances.TryGetValue(typeof(T), out object found) && !(found is Object obj && obj == null))
            return (T)found;

        T instance;
        if (typeof(Component).IsAssignableFrom(typeof(T)))
        {
            Object existing = Object.FindObjectOfType(typeof(T));
            if (existing == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                Object.DontDestroyOnLoad(go);
                existing = go.AddComponent(typeof(T));
            }
            instance = (T)(object)existing;
        }
        else
            instance = new T();

        _instances[typeof(T)] = instance;
        return instance;
    }
}
