// Small number helpers of the character behaviours.
public static class MathUtilities
{
    // Moves the value the given fraction of the way to the target, so that called each frame it closes in ever slower.
    public static float AsymptoticAverage(float inCurrent, float inTarget, float inFraction)
    {
        return inCurrent + (inTarget - inCurrent) * inFraction;
    }
}
