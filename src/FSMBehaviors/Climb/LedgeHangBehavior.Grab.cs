using UnityEngine;

// Other states open the ledge grab for a frame at a time (a tumble within its grab window).
public partial class LedgeHangBehavior
{
    public int _grabLedgeFrame = -1;

    public bool GrabLedgeAllowed { get { return _grabLedgeFrame == Time.frameCount; } }

    public void AbleToGrabLedge()
    {
        _grabLedgeFrame = Time.frameCount;
    }
}
