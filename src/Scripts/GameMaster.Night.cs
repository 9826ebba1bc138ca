using UnityEngine;

public partial class GameMaster
{
    // Whether the weather's time of day lies between the start and end hours, across midnight when start is after end.
    public static bool IsNightTime(float inStart, float inEnd)
    {
        WeatherManager weather = WeatherManager.Instance;
        if (weather == null)
            return false;
        float t = weather.TimeOfDay;
        return inStart > inEnd ? t >= inStart || t <= inEnd : t >= inStart && t <= inEnd;
    }
}
