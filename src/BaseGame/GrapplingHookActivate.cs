using UnityEngine;

// A spot the grappling hook can latch on to; the hook point is where the rope ends.
public class GrapplingHookActivate : MonoBehaviour
{
    public Transform hookPoint;

    public Transform HookPointTransform()
    {
        return hookPoint != null ? hookPoint : transform;
    }
}
