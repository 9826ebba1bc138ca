// Stand-in for Futile's RXUtils (RXRandom): random numbers from one shared source.
public static class RXRandom
{
    static readonly System.Random _randomSource = new System.Random();

    // From inLow up to, not including, inHigh.
    public static int Int(int inLow, int inHigh)
    {
        return _randomSource.Next(inLow, inHigh);
    }

    public static float Range(float inLow, float inHigh)
    {
        return inLow + (float)_randomSource.NextDouble() * (inHigh - inLow);
    }
}
