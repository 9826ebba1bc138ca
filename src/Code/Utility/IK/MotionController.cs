using UnityEngine;

// The root of a character's motion: holds the effector targets and the managers of its ways of moving.
public class MotionController : MonoBehaviour
{
    public T GetManager<T>() where T : Component
    {
        return GetComponentInChildren<T>(true);
    }
}

// Climbing along the floor: the IK attach point the feet go to.
public class FloorClimbManager : MonoBehaviour
{
    public IKAttachPoint targetIKPoint;
}

public class CrouchManager : MonoBehaviour
{
    [Tooltip("How near the character needs to be to an IK destination to count as on it")]
    public float nearDestinationDistance = 0.5f;

    public bool IsCharacterNearIKDestination(GameObject inCharacter)
    {
        foreach (IKAttachPoint point in FindObjectsOfType<IKAttachPoint>())
        {
            if ((point.transform.position - inCharacter.transform.position).sqrMagnitude <= nearDestinationDistance * nearDestinationDistance)
                return true;
        }
        return false;
    }
}
