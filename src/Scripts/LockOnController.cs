using UnityEngine;

// The player's lock-on: whether input may change it, and the target it is locked on to.
public class LockOnController : MonoBehaviour
{
    public bool _inputLocked;
    public Transform _target;

    public void ToggleInputLock(bool inLock)
    {
        _inputLocked = inLock;
    }

    public void LockOn(Transform inTarget)
    {
        _target = inTarget;
    }
}
