using UnityEngine;

// Tutorial marker of a timed rapid-tap event: moves between its two ends as the taps add up.
public class RapidTapMover : MonoBehaviour
{
    public RapidTapInput RapidTapInput;
    public Vector3 startLocalPosition;
    public Vector3 endLocalPosition;

    public void Update()
    {
        if (RapidTapInput == null || RapidTapInput.TotalIncrementClamp <= 0)
            return;
        transform.localPosition = Vector3.Lerp(startLocalPosition, endLocalPosition, RapidTapInput.TotalIncremented / RapidTapInput.TotalIncrementClamp);
    }
}
