using UnityEngine;

// The boss temple the player climbs floor by floor; the ground floor is 0.
public class BossTemple : MonoBehaviour
{
    public static BossTemple _instance;

    public int _currentFloorNumber;

    public void Awake()
    {
        _instance = this;
    }

    public void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }
}
