using UnityEngine;

// Marks what surface the ground under this root object is.
public class GroundSurfaceDesignator : MonoBehaviour
{
    public GroundSurfaceInfo info = new GroundSurfaceInfo();
}
