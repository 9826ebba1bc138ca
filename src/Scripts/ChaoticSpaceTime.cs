using UnityEngine;

// The pace at which the world's time runs against real time; a boss's entrance slows it down and brings it back.
public class ChaoticSpaceTime
{
    public static readonly ChaoticSpaceTime Inst = new ChaoticSpaceTime();

    public void SetRatioTarget(float inRatio)
    {
        Time.timeScale = inRatio;
    }
}
