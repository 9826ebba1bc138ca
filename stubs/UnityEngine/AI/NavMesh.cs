// Stand-in for UnityEngine.AI: NavMesh, NavMeshAgent, NavMeshPath, NavMeshHit, links. Plain model: the whole world is walkable and paths are straight lines.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];
        public Vector3[] corners => (Vector3[])m_Corners.Clone();
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public void ClearCorners() { m_Corners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
        public int GetCornersNonAlloc(Vector3[] results) { int n = Math.Min(results.Length, m_Corners.Length); Array.Copy(m_Corners, results, n); return n; }
    }

    public struct OffMeshLinkData
    {
        public bool valid { get; internal set; }
        public bool activated { get; internal set; }
        public Vector3 startPos { get; internal set; }
        public Vector3 endPos { get; internal set; }
    }

    public struct NavMeshLinkData
    {
        public Vector3 startPosition, endPosition;
        public float width, costModifier;
        public bool bidirectional;
        public int area, agentTypeID;
    }

    public struct NavMeshLinkInstance
    {
        internal int id;
        public bool valid => id != 0 && NavMesh.links.ContainsKey(id);
        public Object owner { get => valid ? NavMesh.links[id].owner : null; set { if (valid) NavMesh.links[id] = (NavMesh.links[id].data, value); } }
        public void Remove() => NavMesh.RemoveLink(this);
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        static readonly string[] areaNames = { "Walkable", "Not Walkable", "Jump" };
        internal static readonly Dictionary<int, (NavMeshLinkData data, Object owner)> links = new Dictionary<int, (NavMeshLinkData, Object)>();
        static int nextLink;

        public static int GetAreaFromName(string areaName) => Array.IndexOf(areaNames, areaName);

        /// <summary>
        /// Always reports a hit exactly at sourcePosition, ignoring areaMask, and succeeds whenever
        /// maxDistance is not negative; Unity searches for the nearest point on the baked mesh
        /// within maxDistance and can fail.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = 1, hit = true };
            return maxDistance >= 0f;
        }

        /// <summary>
        /// Never reports a blocked ray and leaves hit.hit false; Unity returns true when the ray
        /// meets a mesh edge before reaching the target.
        /// </summary>
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = targetPosition, distance = Vector3.Distance(sourcePosition, targetPosition), mask = 1 };
            return false;
        }

        /// <summary>
        /// Always yields a complete two-corner straight path and true; Unity runs a path search
        /// that can give a partial or invalid path and a false result.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.m_Corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        public static NavMeshLinkInstance AddLink(NavMeshLinkData link) => AddLink(link, Vector3.zero, Quaternion.identity);
        public static NavMeshLinkInstance AddLink(NavMeshLinkData link, Vector3 position, Quaternion rotation)
        {
            link.startPosition = position + rotation * link.startPosition; link.endPosition = position + rotation * link.endPosition;
            links[++nextLink] = (link, null);
            return new NavMeshLinkInstance { id = nextLink };
        }
        public static void RemoveLink(NavMeshLinkInstance handle) => links.Remove(handle.id);
    }

    public class NavMeshAgent : Behaviour
    {
        internal static readonly List<NavMeshAgent> All = new List<NavMeshAgent>();
        static NavMeshAgent() { EngineLoop.AddSystem(LoopPhase.Update, UpdateAll); EngineLoop.AddReset(() => All.Clear()); }
        public NavMeshAgent() { All.Add(this); }

        Vector3 m_Destination, m_Sim, m_Velocity;
        bool m_HasSim;
        NavMeshPath m_Path = new NavMeshPath();

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool autoBraking { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public float baseOffset { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public int avoidancePriority { get; set; } = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public bool isOnNavMesh => isActiveAndEnabled;
        public bool isOnOffMeshLink => false;
        public OffMeshLinkData currentOffMeshLinkData => default;
        /// <summary>
        /// Always false because SetDestination builds the path at once; in Unity a path request can
        /// stay pending for several frames.
        /// </summary>
        public bool pathPending => false;
        public bool hasPath => m_Path.status == NavMeshPathStatus.PathComplete;
        public NavMeshPathStatus pathStatus => m_Path.status;
        public NavMeshPath path { get => m_Path; set { m_Path = value; if (value.m_Corners.Length > 0) m_Destination = value.m_Corners[value.m_Corners.Length - 1]; } }

        Vector3 Sim => m_HasSim && !updatePosition ? m_Sim : transform.position;
        public Vector3 nextPosition { get => Sim; set { m_Sim = value; m_HasSim = true; if (updatePosition) transform.position = value; } }
        public Vector3 destination { get => m_Destination; set => SetDestination(value); }
        public Vector3 steeringTarget => hasPath ? m_Destination : Sim;
        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public Vector3 desiredVelocity => hasPath && !isStopped && remainingDistance > stoppingDistance ? (m_Destination - Sim).normalized * speed : Vector3.zero;
        public float remainingDistance => hasPath ? Vector3.Distance(Sim, m_Destination) : 0f;

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            return NavMesh.CalculatePath(Sim, target, areaMask, m_Path);
        }
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) => NavMesh.CalculatePath(Sim, targetPosition, areaMask, path);
        public void ResetPath() { m_Path.ClearCorners(); m_Velocity = Vector3.zero; }
        public bool Warp(Vector3 newPosition) { m_Sim = newPosition; m_HasSim = true; transform.position = newPosition; ResetPath(); return true; }
        public void Move(Vector3 offset) => nextPosition = Sim + offset;
        public bool Raycast(Vector3 targetPosition, out NavMeshHit hit) => NavMesh.Raycast(Sim, targetPosition, out hit, areaMask);

        // Each frame: straight toward the destination at speed, stopping within stoppingDistance; turns toward it at angularSpeed.
        static void UpdateAll()
        {
            All.RemoveAll(a => a.destroyed);
            foreach (var a in All.ToArray()) if (a.isActiveAndEnabled) a.Tick(Time.deltaTime);
        }

        /// <summary>
        /// Moves at full speed from the first frame: acceleration, autoBraking, radius and obstacle
        /// avoidance are ignored, unlike Unity's agent.
        /// </summary>
        void Tick(float dt)
        {
            var pos = Sim; var step = Vector3.zero;
            if (hasPath && !isStopped && dt > 0)
            {
                var to = m_Destination - pos; float left = to.magnitude - stoppingDistance;
                if (left > 0f) step = to.normalized * Math.Min(speed * dt, left);
            }
            m_Velocity = dt > 0 ? step / dt : Vector3.zero;
            m_Sim = pos + step; m_HasSim = true;
            if (updatePosition) transform.position = m_Sim;
            var flat = new Vector3(step.x, 0f, step.z);
            if (updateRotation && flat.sqrMagnitude > 1e-10f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }
}
