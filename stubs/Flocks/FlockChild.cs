// Stand-in for Unluck Software's Flocks: a flock member that can leave its flock.
using UnityEngine;

public class FlockChild : MonoBehaviour
{
    public Transform flock;
    public void RemoveFromFlock() => flock = null;
}
