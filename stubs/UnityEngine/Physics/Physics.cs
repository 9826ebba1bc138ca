// Stand-in for UnityEngine: Physics (queries answered from collider bounds; the fixed step moves bodies and sends trigger/collision messages), RaycastHit, Collision, ContactPoint.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using QTI = UnityEngine.QueryTriggerInteraction;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector3 barycentricCoordinate { get; set; }
        public Vector2 textureCoord { get; set; }
        public int triangleIndex { get; set; }
        public Collider collider => m_Collider;
        public Transform transform => m_Collider == null ? null : m_Collider.attachedRigidbody is Rigidbody rb ? rb.transform : m_Collider.transform;
        public Rigidbody rigidbody => m_Collider == null ? null : m_Collider.attachedRigidbody;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float separation { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        internal ContactPoint[] m_Contacts;
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider == null ? null : collider.attachedRigidbody;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider?.gameObject;
        public Transform transform => gameObject?.transform;
        public Vector3 relativeVelocity { get; internal set; }
        /// <summary>
        /// The stub never sets impulse, so it always reads as zero, unlike Unity, which reports the
        /// total impulse applied to resolve the contact.
        /// </summary>
        public Vector3 impulse { get; internal set; }
        public ContactPoint[] contacts => (ContactPoint[])m_Contacts.Clone();
        public int contactCount => m_Contacts.Length;
        public ContactPoint GetContact(int index) => m_Contacts[index];
        public int GetContacts(ContactPoint[] contacts) { int n = Math.Min(contacts.Length, m_Contacts.Length); Array.Copy(m_Contacts, contacts, n); return n; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
        const float Inf = float.PositiveInfinity;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        static Physics() { EngineLoop.AddSystem(LoopPhase.FixedUpdate, Step); EngineLoop.AddReset(ResetState); }
        internal static void Touch() { }

        // ---- queries ----
        static bool Accept(Collider c, int mask, QueryTriggerInteraction q) =>
            c.Live && (mask & (1 << c.gameObject.layer)) != 0 && (!c.isTrigger || q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);

        static IEnumerable<Collider> Candidates(int mask, QueryTriggerInteraction q) { foreach (var c in Collider.All.ToArray()) if (Accept(c, mask, q)) yield return c; }

        // All hits of a shape swept from o along dir; initial overlaps come back with distance 0 when startInside, else are skipped.
        static List<RaycastHit> Sweep(Vector3 o, Vector3 dir, float max, Vector3 ext, float r, int mask, QueryTriggerInteraction q, bool startInside)
        {
            var list = new List<RaycastHit>();
            var d = dir.normalized;
            if (d == Vector3.zero || max < 0) return list;
            foreach (var c in Candidates(mask, q))
            {
                if (!c.Cast(o, d, max, ext, r, out var h)) continue;
                if (h.distance < 0)
                {
                    if (!startInside) continue;
                    h.distance = 0f; h.point = Vector3.zero; h.normal = -d;
                }
                list.Add(h);
            }
            list.Sort((a, b) => a.distance.CompareTo(b.distance));
            return list;
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hit) { hit = hits.Count > 0 ? hits[0] : default; return hits.Count > 0; }
        static int Fill<T>(List<T> items, T[] results) { int n = Math.Min(items.Count, results.Length); for (int i = 0; i < n; i++) results[i] = items[i]; return n; }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => Raycast(origin, direction, out _, maxDistance, layerMask, q);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => First(Sweep(origin, direction, maxDistance, Vector3.zero, 0f, layerMask, q, false), out hitInfo);
        public static bool Raycast(Ray ray, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => Raycast(ray.origin, ray.direction, out _, maxDistance, layerMask, q);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, q);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => Sweep(origin, direction, maxDistance, Vector3.zero, 0f, layerMask, q, false).ToArray();
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, q);
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => Fill(Sweep(origin, direction, maxDistance, Vector3.zero, 0f, layerMask, q, false), results);
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => RaycastNonAlloc(ray.origin, ray.direction, results, maxDistance, layerMask, q);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => Linecast(start, end, out _, layerMask, q);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, q);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => First(Sweep(origin, direction, maxDistance, Vector3.zero, radius, layerMask, q, false), out hitInfo);
        public static bool SphereCast(Ray ray, float radius, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => SphereCast(ray.origin, radius, ray.direction, out _, maxDistance, layerMask, q);
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask, q);
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => Sweep(origin, direction, maxDistance, Vector3.zero, radius, layerMask, q, true).ToArray();

        static Vector3 SegmentExtents(Vector3 p1, Vector3 p2) { var h = (p2 - p1) * 0.5f; return new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z)); }
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => CapsuleCast(point1, point2, radius, direction, out _, maxDistance, layerMask, q);
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => First(Sweep((point1 + point2) * 0.5f, direction, maxDistance, SegmentExtents(point1, point2), radius, layerMask, q, false), out hitInfo);
        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => Sweep((point1 + point2) * 0.5f, direction, maxDistance, SegmentExtents(point1, point2), radius, layerMask, q, true).ToArray();

        // ---- overlaps ----
        static Vector3 BoxExtents(Vector3 half, Quaternion rot)
        {
            Vector3 a = rot * new Vector3(half.x, 0, 0), b = rot * new Vector3(0, half.y, 0), c = rot * new Vector3(0, 0, half.z);
            return new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
        }
        static List<Collider> Overlap(Func<Collider, bool> test, int mask, QueryTriggerInteraction q) => Candidates(mask, q).Where(test).ToList();
        /// <summary>
        /// Only a SphereCollider is tested against its exact shape; every other collider is tested
        /// by its axis-aligned bounds, so corners of rotated or rounded shapes can report overlaps
        /// that Unity, which tests the real shapes, would not.
        /// </summary>
        static bool SphereHits(Collider c, Vector3 p, float r) => c is SphereCollider s ? (s.ClosestPoint(p) - p).sqrMagnitude <= r * r : c.bounds.SqrDistance(p) <= r * r;
        static bool BoxHits(Collider c, Bounds b) => c.bounds.Intersects(b);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QTI q = QTI.UseGlobal)
            => Overlap(c => SphereHits(c, position, radius), layerMask, q).ToArray();
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QTI q = QTI.UseGlobal)
            => Fill(Overlap(c => SphereHits(c, position, radius), layerMask, q), results);
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layerMask = AllLayers, QTI q = QTI.UseGlobal)
        {
            // The rotated box is widened to the axis-aligned box around it and compared with each
            // collider's bounds, so this can return colliders that Unity's exact oriented-box test
            // would miss.
            var b = new Bounds(center, BoxExtents(halfExtents, Norm(orientation)) * 2f);
            return Overlap(c => BoxHits(c, b), layerMask, q).ToArray();
        }
        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers, QTI q = QTI.UseGlobal)
        {
            // The capsule becomes the axis-aligned box around both end spheres, tested against
            // collider bounds, so the result is looser than Unity's exact capsule test.
            var b = new Bounds((point0 + point1) * 0.5f, (SegmentExtents(point0, point1) + new Vector3(radius, radius, radius)) * 2f);
            return Overlap(c => BoxHits(c, b), layerMask, q).ToArray();
        }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => Candidates(layerMask, q).Any(c => SphereHits(c, position, radius));
        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layermask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => OverlapBox(center, halfExtents, orientation, layermask, q).Length > 0;
        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask = DefaultRaycastLayers, QTI q = QTI.UseGlobal)
            => OverlapCapsule(start, end, radius, layerMask, q).Length > 0;
        static Quaternion Norm(Quaternion q) => q.x == 0 && q.y == 0 && q.z == 0 && q.w == 0 ? Quaternion.identity : q;

        // ---- collision filtering ----
        struct Pair : IEquatable<Pair>
        {
            public readonly Collider a, b;
            public Pair(Collider x, Collider y) { if (x.GetInstanceID() <= y.GetInstanceID()) { a = x; b = y; } else { a = y; b = x; } }
            public bool Equals(Pair o) => ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b);
            public override bool Equals(object o) => o is Pair p && Equals(p);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) * 397 ^ RuntimeHelpers.GetHashCode(b);
        }
        static readonly HashSet<Pair> ignored = new HashSet<Pair>();
        static readonly int[] layerIgnore = new int[32];

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) ignored.Add(new Pair(collider1, collider2)); else ignored.Remove(new Pair(collider1, collider2));
        }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { layerIgnore[layer1] |= 1 << layer2; layerIgnore[layer2] |= 1 << layer1; }
            else { layerIgnore[layer1] &= ~(1 << layer2); layerIgnore[layer2] &= ~(1 << layer1); }
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => (layerIgnore[layer1] & (1 << layer2)) != 0;
        internal static bool Ignores(Collider a, Collider b) => GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || ignored.Contains(new Pair(a, b));

        // Collision data is not cooked here; kept so callers that bake ahead of time run.
        public static void BakeMesh(int meshID, bool convex) { }

        // ---- the fixed step ----
        static Dictionary<Pair, bool> touching = new Dictionary<Pair, bool>();

        static void ResetState()
        {
            touching.Clear(); ignored.Clear(); Array.Clear(layerIgnore, 0, 32);
            gravity = new Vector3(0f, -9.81f, 0f); queriesHitTriggers = true;
            Collider.All.RemoveAll(c => c.destroyed); Rigidbody.All.RemoveAll(r => r.destroyed);
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            Rigidbody.All.RemoveAll(r => r.destroyed);
            // Bodies only drift by their own velocity; overlaps are never pushed apart, so solid
            // bodies pass through each other while the collision messages below still fire, unlike
            // Unity's solver.
            foreach (var rb in Rigidbody.All.ToArray()) rb.Integrate(dt);

            Collider.All.RemoveAll(c => c.destroyed);
            var live = Collider.All.Where(c => c.Live).Select(c => (c, b: c.bounds, rb: c.attachedRigidbody)).OrderBy(x => x.b.min.x).ToArray();
            var now = new Dictionary<Pair, bool>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length && live[j].b.min.x <= live[i].b.max.x; j++)
                {
                    var (a, ba, ra) = live[i]; var (b, bb, rb) = live[j];
                    if (!ba.Intersects(bb) || ra != null && ra == rb || Ignores(a, b)) continue;
                    if (ra != null && !ra.detectCollisions || rb != null && !rb.detectCollisions) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool ok = trigger ? ra != null || rb != null || a is CharacterController || b is CharacterController
                                      : ra != null && !ra.isKinematic || rb != null && !rb.isKinematic;
                    if (ok) now[new Pair(a, b)] = trigger;
                }
            foreach (var kv in now)
            {
                string phase = touching.ContainsKey(kv.Key) ? "Stay" : "Enter";
                Notify(kv.Key, kv.Value, phase);
            }
            foreach (var kv in touching)
                if (!now.ContainsKey(kv.Key)) Notify(kv.Key, kv.Value, "Exit");
            touching = now;
        }

        static void Notify(Pair p, bool trigger, string phase)
        {
            if (trigger) { Send(p.a, "OnTrigger" + phase, p.b); Send(p.b, "OnTrigger" + phase, p.a); }
            else { Send(p.a, "OnCollision" + phase, MakeCollision(p.a, p.b)); Send(p.b, "OnCollision" + phase, MakeCollision(p.b, p.a)); }
        }

        /// <summary>
        /// Unity reports the real contact points. This stub gives one contact at the centre of the
        /// two bounds' overlap, with its normal along the axis of least overlap. For bounds
        /// overlapping 0.2 in x, 1 in y and 1 in z, the normal is ±x and the separation is -0.2.
        /// </summary>
        static Collision MakeCollision(Collider self, Collider other)
        {
            Bounds a = self.bounds, b = other.bounds;
            Vector3 min = Vector3.Max(a.min, b.min), max = Vector3.Min(a.max, b.max), pen = max - min, n = Vector3.zero;
            int axis = pen.x <= pen.y && pen.x <= pen.z ? 0 : pen.y <= pen.z ? 1 : 2;
            n[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
            var ra = self.attachedRigidbody; var rb = other.attachedRigidbody;
            var cp = new ContactPoint { point = (min + max) * 0.5f, normal = n, separation = -Math.Max(0f, pen[axis]), thisCollider = self, otherCollider = other };
            return new Collision { collider = other, m_Contacts = new[] { cp }, relativeVelocity = (rb != null ? rb.velocity : Vector3.zero) - (ra != null ? ra.velocity : Vector3.zero) };
        }

        // Messages go to the collider's object and, when the collider sits below its Rigidbody, to the body's object too.
        internal static void Send(Collider c, string message, object arg)
        {
            if ((object)c == null || c.go == null) return;
            SendTo(c.go, message, arg);
            var rb = c.destroyed ? null : c.attachedRigidbody;
            if (rb != null && rb.go != c.go) SendTo(rb.go, message, arg);
        }
        internal static void SendTo(GameObject go, string message, object arg)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var comp in go.components.ToArray())
                if (comp is MonoBehaviour && !comp.destroyed) EngineLoop.SendMessageTo(comp, message, arg);
        }
    }
}
