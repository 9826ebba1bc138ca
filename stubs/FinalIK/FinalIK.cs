// Stand-in for Final IK (RootMotion.FinalIK): IK components and their solvers keep their weights, targets and effectors; nothing is solved.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public abstract class IK : MonoBehaviour
    {
        public abstract IKSolver GetIKSolver();
        void Awake() { if (GetIKSolver().root == null) GetIKSolver().root = transform; }
        // The solver's goal follows its target, as the solver would read it each frame.
        void LateUpdate() { var s = GetIKSolver(); if (s.target != null) s.IKPosition = s.target.position; }
    }

    public class IKSolver
    {
        public Transform root, target;
        public Vector3 IKPosition;
        public float IKPositionWeight = 1f;
        public Transform GetRoot() => root;
        public Vector3 GetIKPosition() => IKPosition;
        public float GetIKPositionWeight() => IKPositionWeight;
    }

    public class IKSolverAim : IKSolver { }
    public class IKSolverCCD : IKSolver { }
    public class IKSolverLookAt : IKSolver { public float bodyWeight; }
    /// <summary>
    /// IKRotation is never updated here, because the stub's LateUpdate copies only the target's
    /// position, while Final IK's limb solver also takes the target's rotation.
    /// </summary>
    public class IKSolverLimb : IKSolver { public Quaternion IKRotation = Quaternion.identity; public float IKRotationWeight = 1f; }

    public class IKSolverFullBodyBiped : IKSolver
    {
        public IKEffector leftShoulderEffector = new IKEffector(), rightShoulderEffector = new IKEffector(), leftHandEffector = new IKEffector(),
            rightHandEffector = new IKEffector(), leftFootEffector = new IKEffector(), rightFootEffector = new IKEffector();
        public Quaternion IKRotation = Quaternion.identity;
        public Transform leftFootIK => leftFootEffector.bone;
        public Transform rightFootIK => rightFootEffector.bone;
    }

    public class IKEffector
    {
        /// <summary>
        /// The stub never reads target, whereas Final IK moves an effector to its target's position
        /// and rotation when solving.
        /// </summary>
        public Transform bone, target;
        public float positionWeight, rotationWeight;
        public Vector3 position, positionOffset;
        public Quaternion rotation = Quaternion.identity;
        public bool raycast;
        public float maxRaycastDistance;
    }

    public enum FullBodyBipedEffector { Body, LeftShoulder, RightShoulder, LeftThigh, RightThigh, LeftHand, RightHand, LeftFoot, RightFoot }

    public class AimIK : IK { public IKSolverAim solver = new IKSolverAim(); public override IKSolver GetIKSolver() => solver; }
    public class CCDIK : IK { public IKSolverCCD solver = new IKSolverCCD(); public override IKSolver GetIKSolver() => solver; }
    public class LimbIK : IK { public IKSolverLimb solver = new IKSolverLimb(); public override IKSolver GetIKSolver() => solver; }
    public class LookAtIK : IK { public IKSolverLookAt solver = new IKSolverLookAt(); public override IKSolver GetIKSolver() => solver; }
    public class FullBodyBipedIK : IK { public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped(); public override IKSolver GetIKSolver() => solver; }

    public class GrounderFBBIK : MonoBehaviour { public float maxStep = 0.5f; }
    public class HitReaction : MonoBehaviour { }
}
