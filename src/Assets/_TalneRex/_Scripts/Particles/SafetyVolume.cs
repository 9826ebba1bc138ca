using UnityEngine;

// The volume of the player's health post effects; effects turn it off and on and put it back where it started.
public class SafetyVolume : MonoBehaviour
{
    public static SafetyVolume _instance;

    public Vector3 _startLocalPosition;

    public static SafetyVolume Instance { get { return _instance; } }

    public void Awake()
    {
        _instance = this;
        _startLocalPosition = transform.localPosition;
    }

    public void ResetPosition()
    {
        transform.localPosition = _startLocalPosition;
    }
}
