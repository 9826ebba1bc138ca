using UnityEngine;

// Put on the weather manager while the player is inside a weather volume such as a cave: lights there use the volume's own time of day and weather.
public class WeatherVolumeTrigger : MonoBehaviour
{
}
