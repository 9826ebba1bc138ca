using System.Collections.Generic;
using UnityEngine;

// Small fast items (arrows) that are neither asleep nor kinematic use continuous collision detection, so they don't pass through the terrain.
public class ContinuousDetectionSystemManager
{
    public List<Transform> transformContinuousDetections = new List<Transform>();

    public void PrepareForContinuousDetection(Item inItem)
    {
        if (inItem.CacheRigidbody != null)
            inItem.CacheRigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        inItem._hasContinuous = true;
    }

    public void StopPreparingForContinuousDetection(Transform inTransform)
    {
        Item item = inTransform.GetComponent<Item>();
        if (item.CacheRigidbody != null)
            item.CacheRigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
        item._hasContinuous = false;
    }
}
