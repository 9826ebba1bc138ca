// Stand-in for UnityEngine: Rigidbody (moved by its velocity in the fixed step; no solver), Rigidbody2D, joints, ForceMode and the body enums.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> All = new List<Rigidbody>();
        public Rigidbody() { All.Add(this); Physics.Touch(); }

        bool sleeping;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        /// <summary>
        /// The fixed step in this stub never reads interpolation or collisionDetectionMode; they
        /// are only stored, while Unity uses them to smooth and sweep the body.
        /// </summary>
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);
        public float maxAngularVelocity { get; set; } = 7f;
        public Vector3 inertiaTensor { get; set; } = Vector3.one;
        public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        /// <summary>
        /// The transform jumps at once here, while Unity applies the move during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;

        /// <summary>
        /// Unity also puts bodies to sleep by itself once they slow down; in this stub a body
        /// sleeps only through Sleep and wakes through WakeUp or a force.
        /// </summary>
        public void Sleep() { sleeping = true; velocity = angularVelocity = Vector3.zero; }
        public void WakeUp() => sleeping = false;
        public bool IsSleeping() => sleeping;

        static Vector3 Change(Vector3 f, ForceMode mode, float mass) => mode switch
        {
            ForceMode.Force => f / mass * Time.fixedDeltaTime,
            ForceMode.Acceleration => f * Time.fixedDeltaTime,
            ForceMode.Impulse => f / mass,
            _ => f
        };
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (isKinematic) return; sleeping = false; velocity += Change(force, mode, mass); }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);
        // Torque treats the body as a unit-inertia solid of its mass.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            sleeping = false; angularVelocity = Vector3.ClampMagnitude(angularVelocity + Change(torque, mode, mass), maxAngularVelocity);
        }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(torque), mode);
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode); AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var from = explosionPosition - Vector3.up * upwardsModifier;
            var d = worldCenterOfMass - from; float dist = (worldCenterOfMass - explosionPosition).magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            AddForce((d == Vector3.zero ? Vector3.up : d.normalized) * explosionForce * scale, mode);
        }

        internal void Integrate(float dt)
        {
            if (isKinematic || sleeping || go == null || !go.activeInHierarchy) return;
            var v = velocity;
            if (useGravity) v += Physics.gravity * dt;
            v *= Math.Max(0f, 1f - drag * dt);
            var c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            velocity = v;
            if (v != Vector3.zero) transform.position += v * dt;
            var w = angularVelocity * Math.Max(0f, 1f - angularDrag * dt);
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
            angularVelocity = w;
            if (w.sqrMagnitude > 1e-12f) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * transform.rotation;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
    }

    /// <summary>
    /// These joint classes only store their settings and never pull on either body, unlike Unity's
    /// joints.
    /// </summary>
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
        public Vector3 connectedAnchor { get; set; }
    }

    public class SpringJoint : Joint
    {
        public float spring { get; set; } = 10f;
        public float damper { get; set; } = 0.2f;
        public float minDistance { get; set; }
        public float maxDistance { get; set; }
    }
}
