using UnityEngine;

// Scene look-ups shared by the puzzle pieces.
public static class Func
{
    // The nearest of the objects to inFrom, and how far it is.
    public static Transform FindClosestTransform(Transform inFrom, GameObject[] inObjects, out float outDistance)
    {
        Transform closest = null;
        outDistance = float.MaxValue;
        foreach (GameObject go in inObjects)
        {
            float distance = Vector3.Distance(inFrom.position, go.transform.position);
            if (distance < outDistance)
            {
                outDistance = distance;
                closest = go.transform;
            }
        }
        return closest;
    }
}
