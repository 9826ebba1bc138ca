using AwesomeTechnologies.TouchReact;
using UnityEngine;

// The spheres under a body that bend the vegetation's grass; a body taken off the grid no longer bends it.
public static class SphereSensor
{
    public static void RemoveFromGrid(Transform inTransform)
    {
        foreach (TouchReactCollider sphere in inTransform.GetComponentsInChildren<TouchReactCollider>(true))
            sphere.enabled = false;
    }
}
