// Stand-in for UnityEngine: CharacterController (Move slides its bounds along each axis against solid colliders), CollisionFlags, ControllerColliderHit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }

    public class ControllerColliderHit
    {
        public CharacterController controller { get; internal set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider == null ? null : collider.attachedRigidbody;
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
        public float moveLength { get; internal set; }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public float skinWidth { get; set; } = 0.08f;
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        public bool isGrounded => (collisionFlags & CollisionFlags.Below) != 0;
        float fallSpeed;

        internal override Bounds WorldBounds() => CapsuleCollider.CapsuleBounds(this, center, radius, height, 1, true);

        /// <summary>
        /// Unlike Unity, which climbs steps and limits slopes, Move never reads slopeLimit,
        /// stepOffset or skinWidth, so the box stops at any face it meets.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            // A disabled or inactive controller silently returns None here, while Unity logs an
            // error for such a call.
            if (!Live) return CollisionFlags.None;
            const float eps = 1e-4f;
            var b = bounds; var flags = CollisionFlags.None; var delta = Vector3.zero;
            var hits = new List<ControllerColliderHit>();
            var solids = Collider.All.Where(c => c != this && c.Live && !c.isTrigger && !c.transform.IsChildOf(transform) && !Physics.Ignores(this, c))
                .Select(c => (c, cb: c.bounds)).ToArray();
            foreach (int axis in new[] { 0, 2, 1 })
            {
                float d = motion[axis]; if (d == 0f) continue;
                Collider hitC = null;
                foreach (var (c, cb) in solids)
                {
                    bool across = true;
                    for (int k = 0; k < 3; k++) if (k != axis && !(b.min[k] < cb.max[k] - eps && b.max[k] > cb.min[k] + eps)) across = false;
                    if (!across) continue;
                    if (d > 0 && b.max[axis] <= cb.min[axis] + eps && b.max[axis] + d > cb.min[axis]) { d = Math.Max(0f, cb.min[axis] - b.max[axis]); hitC = c; }
                    else if (d < 0 && b.min[axis] >= cb.max[axis] - eps && b.min[axis] + d < cb.max[axis]) { d = Math.Min(0f, cb.max[axis] - b.min[axis]); hitC = c; }
                }
                if (hitC != null)
                {
                    var n = Vector3.zero; n[axis] = motion[axis] > 0 ? -1f : 1f;
                    flags |= axis != 1 ? CollisionFlags.Sides : motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above;
                    var side = b.center; side[axis] = motion[axis] > 0 ? b.max[axis] + d : b.min[axis] + d;
                    hits.Add(new ControllerColliderHit { controller = this, collider = hitC, normal = n, point = hitC.ClosestPoint(side), moveDirection = motion.normalized, moveLength = motion.magnitude });
                }
                b.center += AxisVec(axis, d); delta[axis] = d;
            }
            if (delta != Vector3.zero) transform.position += delta;
            velocity = Time.deltaTime > 0 ? delta / Time.deltaTime : Vector3.zero;
            collisionFlags = flags;
            foreach (var h in hits) Physics.SendTo(go, "OnControllerColliderHit", h);
            return flags;
        }

        static Vector3 AxisVec(int axis, float v) { var r = Vector3.zero; r[axis] = v; return r; }

        public bool SimpleMove(Vector3 speed)
        {
            float dt = Time.deltaTime;
            fallSpeed = (isGrounded ? 0f : fallSpeed) + Physics.gravity.y * dt;
            Move(new Vector3(speed.x * dt, fallSpeed * dt, speed.z * dt));
            return isGrounded;
        }
    }
}
