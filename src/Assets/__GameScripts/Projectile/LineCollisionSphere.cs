/*
 * Collects each rigidbody once whose collider overlaps a sphere at a point. The shared trigger
 * sphere is made on first use, then placed and sized there. Afterwards it is moved to the park
 * position and returned with the bodies.
 */
using System.Collections.Generic;
using UnityEngine;

// Sphere tests made with one reusable sphere collider: placed where asked, then parked out of the way.
public static class LineCollisionSphere
{
    // The last hit found by a cast.
    public static RaycastHit hitInfo;

    public static SphereCollider _sphere;

    public static bool InSphereCast(Vector3 inPosition, float inRadius, LayerMask inLayers, out SphereCollider outSphere, out Rigidbody[] outBodies, float inSkin, Vector3 inParkPosition, Transform inIgnore, bool inIgnoreTriggers)
    {
        if (_sphere == null)
        {
            _sphere = new GameObject("LineCollisionSphere").AddComponent<SphereCollider>();
            _sphere.isTrigger = true;
        }
        _sphere.transform.position = inPosition;
        _sphere.radius = inRadius;

        List<Rigidbody> bodies = new List<Rigidbody>();
        // The query reaches inSkin past the radius, so radius 1 and skin 0.1 search 1.1 units.
        foreach (Collider collider in Physics.OverlapSphere(inPosition, inRadius + inSkin, inLayers, inIgnoreTriggers ? QueryTriggerInteraction.Ignore : QueryTriggerInteraction.Collide))
        {
            // Skips the shared sphere itself and anything under inIgnore.
            if (collider == _sphere || (inIgnore != null && collider.transform.IsChildOf(inIgnore)))
                continue;
            Rigidbody body = collider.attachedRigidbody;
            // A body with several colliders is added only once.
            if (body != null && !bodies.Contains(body))
                bodies.Add(body);
        }

        _sphere.transform.position = inParkPosition;
        outSphere = _sphere;
        outBodies = bodies.ToArray();
        return bodies.Count > 0;
    }
}
