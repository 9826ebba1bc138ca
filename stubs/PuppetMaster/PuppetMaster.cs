// Stand-in for PuppetMaster (RootMotion.Dynamics): the puppet's mode, weights, muscles and behaviour state are kept; no ragdoll is simulated.
using UnityEngine;

namespace RootMotion.Dynamics
{
    public class PuppetMaster : MonoBehaviour
    {
        public enum Mode { Active, Kinematic, Disabled }
        public Mode mode;
        public float pinWeight = 1f, muscleWeight = 1f;
        public Animator targetAnimator;
        public Muscle[] muscles = new Muscle[0];
    }

    public class Muscle
    {
        public Rigidbody rigidbody;
    }

    public class BehaviourPuppet : MonoBehaviour
    {
        public enum State { Puppet, Unpinned, GetUp }
        public PuppetMaster puppetMaster;
    }

    public class MuscleCollisionBroadcaster : MonoBehaviour { }
}
