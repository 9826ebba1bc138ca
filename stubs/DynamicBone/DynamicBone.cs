// Stand-in for Dynamic Bone: the bone component, its shared time step and its collider kinds; no bones are simulated.
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
    public static class TimeVariables { public static float deltaTime; }
    // Stand-in only: the bones are not simulated, so there is no time to elapse.
    public void ElapseRealTime() { }
}

public abstract class DynamicBoneColliderBase : MonoBehaviour
{
    public enum Type { Sphere, Capsule }
    public enum Bound { Outside, Inside }
}
