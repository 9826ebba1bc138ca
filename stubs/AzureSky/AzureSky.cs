// Stand-in for Azure[Sky] Dynamic Skybox: the sky controller keeps its time of day, weather and wind; nothing is drawn.
using UnityEngine;

public class AzureSky_Controller : MonoBehaviour
{
    public static AzureSky_Controller instance;
    public float _timeOfTheDay, weatherIntensity, windDirection, windIntensity;
    void Awake() => instance = this;
    void OnDestroy() { if (instance == this) instance = null; }
    public void SetTOD(int timeOfDay) => _timeOfTheDay = timeOfDay;
    public void SetWeatherIntensity(float intensity, bool fade, bool instant) => weatherIntensity = Mathf.Clamp01(intensity);
    public void SetWindDirection(float direction) => windDirection = direction;
    public void SetWindIntensity(float intensity) => windIntensity = intensity;
}
