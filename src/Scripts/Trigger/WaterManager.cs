using UnityEngine;
using UnityEngine.Events;

// The world's water: the surface height, raised by the current tide mark, and the ground under a place.
public class WaterManager : MonoBehaviour
{
    public static WaterManager Instance;

    [Tooltip("Height of the water surface at the lowest tide")]
    public float surfaceHeight;
    [Tooltip("How far the tide has risen above the lowest surface")]
    public float curTideMark;
    [Tooltip("How far down to look for the ground under a place")]
    public float groundSearchDistance = 100f;

    // Called when the player leaves the water while sliding without control: when to end the slide, the slide, the water left.
    public UnityEvent<float, NoControlSlide, WaterTrigger> noControlWaterExit = new UnityEvent<float, NoControlSlide, WaterTrigger>();

    public void Awake()
    {
        Instance = this;
    }

    public void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public float surfaceHeightAtPosition(Vector3 inPosition)
    {
        return surfaceHeight + curTideMark;
    }

    // How high the place is above the ground under it.
    public float groundHeightFromPos(Vector3 inPosition)
    {
        RaycastHit hit;
        if (Physics.Raycast(inPosition, Vector3.down, out hit, groundSearchDistance))
            return hit.distance;
        return groundSearchDistance;
    }
}
