// The wind's strength that pushes a gliding body now.
public partial class WeatherManager
{
    public float currentForceApplied
    {
        get { return overrideWind ? overrideWindIntensity : (_weatherActive ? _weatherIntensity : UnityEngine.Mathf.Min(_weatherIntensity, windNonWeatherActiveClamp)); }
    }
}
