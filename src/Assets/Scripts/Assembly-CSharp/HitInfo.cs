using UnityEngine;

namespace TalneRex
{
    // What a trigger knows about one collider of an activator inside it.
    public class HitInfo
    {
        public Actor owner;
        public Collider collider;
        public GameObject colObj;
        public RaycastHit hitPoint;
        public Vector3 hitDirection;
        public Transform inflictor;
        // How many of a trigger's colliders the collider is in.
        public int triggerCount;

        public HitInfo() { }

        public HitInfo(Collider inCollider, Transform inTrigger)
        {
            collider = inCollider;
            colObj = inCollider.gameObject;
            owner = inCollider.GetComponentInParent<Actor>();
            inflictor = inTrigger;
            Vector3 center = inCollider.bounds.center;
            Vector3 point = inCollider.bounds.ClosestPoint(inTrigger.position);
            hitDirection = (center - inTrigger.position).normalized;
            RaycastHit hit = new RaycastHit();
            hit.point = point;
            hit.normal = -hitDirection;
            hit.distance = Vector3.Distance(inTrigger.position, point);
            hitPoint = hit;
        }
    }
}
