/*
 * Load brings this object into the scene on demand. It may skip the call, it may work on a copy
 * made by InstNotInScripts, it can set a world position and Euler rotation, and then it either
 * activates the result or calls ActivateOneDeepChildren on it.
 */
using TalneRex.Generics;
using UnityEngine;

namespace TalneRex
{
    // Brings its object into the world when asked: made from it or itself, placed, and switched on.
    public class DynamicResourceLoader : MonoBehaviour
    {
        public bool instantiate;
        public bool activateOneDeepChildren;
        public bool positionAndRotation;
        public Vector3 position;
        public Vector3 rotation;
        [Tooltip("Only load while the object is not active yet")]
        public bool onlyLoadIfNotActive = true;

        public void Load()
        {
            // The check looks at this object, not at a copy, so with instantiate on and this
            // object still inactive, each call makes another copy.
            if (onlyLoadIfNotActive && gameObject.activeInHierarchy)
                return;

            GameObject go = instantiate ? gameObject.InstNotInScripts() : gameObject;
            if (positionAndRotation)
            {
                go.transform.position = position;
                go.transform.eulerAngles = rotation;
            }
            if (activateOneDeepChildren)
                go.ActivateOneDeepChildren();
            else
                go.SetActive(true);
        }
    }
}
