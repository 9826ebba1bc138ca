/*
 * Sets four lights every frame from the weather manager's time of day and weather intensity. Each
 * light's intensity is its time-of-day curve value times its weather curve value, and the
 * inspector cave values are used instead whenever the weather manager carries a
 * WeatherVolumeTrigger. The focal light also fades toward a combat-scaled intensity while the
 * player's tracking unit has targets. OnEnable caches the weather manager and player, and Update
 * does nothing until both are set.
 */
using UnityEngine;

public class DynamicLightRig : MonoBehaviour
{
	public Light focalLight;
	public Light backLight;
	public Light keyLight;
	public Light fillLight;
	public AnimationCurve focalLightByTimeOfDay;
	public AnimationCurve focalLightWeatherMultiplier;
	public Player player;
	public float focalLightOnEnemyMultiplier;
	public float focalLightFadeTime;
	public float focalLightFadeOutMultiplier; // once we are out of combat, the timer will be multiplied with this value so it's a longer fade
	/// <summary>
	/// Accumulated fade seconds, kept between 0 and focalLightFadeTime, and carried across frames.
	/// </summary>
	public float _focalLightCurrentFadeTime; // this is how the fade in and out is tracked

	public AnimationCurve backLightByTimeOfDay;
	public AnimationCurve backLightWeatherMultipler;
	public AnimationCurve keyLightByTimeOfDay;
	public AnimationCurve keyLightWeatherMultipler;
	public AnimationCurve fillLightByTimeOfDay;
	public AnimationCurve fillLightWeatherMultipler;
	
	[Range(0,24)]
	public float caveTimeOfDay;
	[Range(0,1)]
	public float caveWeather;
	
	public WeatherManager _weatherManager;
	
	public void OnEnable()
	{
		// The manager is looked up only here, so if it appears later the rig stays idle until it
		// is re-enabled.
		if (WeatherManager.Instance != null)
		{
			_weatherManager = WeatherManager.Instance;
		}
		
		if (player == null)
		{
			player = Player.Instance;
		}
	}

	public void Update()
	{
		if ((_weatherManager != null) && (player != null))
		{
			float timeOfDay = _weatherManager.TimeOfDay;
			float weatherType = _weatherManager.WeatherIntensity;
			
			if (_weatherManager.GetComponent<WeatherVolumeTrigger>())
			{
				//Caves Light Parameters
				timeOfDay = caveTimeOfDay;
				weatherType = caveWeather;
			}
			
			// Each factor defaults to 0 when its curve is unset, so the light's product becomes 0
			// and that light is enabled with zero intensity.
			float focalLightTimeOfDayValue = 0;
			float focalLightWeatherMultiplierValue = 0;
			float backLightTimeOfDayValue = 0;
			float backLightWeatherMultiplierValue = 0;
			float keyLightTimeOfDayValue = 0;
			float keyLightWeatherMultiplierValue = 0;
			float fillLightTimeOfDayValue = 0;
			float fillLightWeatherMultiplierValue = 0;
			
			if (focalLightByTimeOfDay != null)
			{
				focalLightTimeOfDayValue = focalLightByTimeOfDay.Evaluate(timeOfDay);
			}
			if (focalLightWeatherMultiplier != null)
			{
				focalLightWeatherMultiplierValue = focalLightWeatherMultiplier.Evaluate(weatherType);
			}
			if (backLightByTimeOfDay != null)
			{
				backLightTimeOfDayValue = backLightByTimeOfDay.Evaluate(timeOfDay);
			}
			if (backLightWeatherMultipler != null)
			{
				backLightWeatherMultiplierValue = backLightWeatherMultipler.Evaluate(weatherType);
			}
			if (keyLightByTimeOfDay != null)
			{
				keyLightTimeOfDayValue = keyLightByTimeOfDay.Evaluate(timeOfDay);
			}
			if (keyLightWeatherMultipler != null)
			{
				keyLightWeatherMultiplierValue = keyLightWeatherMultipler.Evaluate(weatherType);
			}
			if (fillLightByTimeOfDay != null)
			{
				fillLightTimeOfDayValue = fillLightByTimeOfDay.Evaluate(timeOfDay);
			}
			if (fillLightWeatherMultipler != null)
			{
				fillLightWeatherMultiplierValue = fillLightWeatherMultipler.Evaluate(weatherType);
			}
			
			
			if (focalLight != null)
			{
				float focalLightTime = focalLightTimeOfDayValue * focalLightWeatherMultiplierValue;
				
				focalLight.enabled = true;
				focalLight.intensity = focalLightTime;
				
				// Without a tracking unit the fade state is left untouched and the focal light
				// keeps its base intensity.
				if (player.TrackingUnit != null)
				{
					bool onCombatTime = false;
					float targetCount = 0;

					if (player.TrackingUnit.TargetList != null)
					{
						targetCount = player.TrackingUnit.TargetList.Count;
						onCombatTime = (targetCount > 0);
					}
					
					if (onCombatTime)
					{
						_focalLightCurrentFadeTime += Time.deltaTime;
					}
					else
					{
						// The fade-out speed is scaled; with a multiplier of 0.5, a full fade of
						// focalLightFadeTime takes twice as long to return to 0.
						_focalLightCurrentFadeTime -= Time.deltaTime * focalLightFadeOutMultiplier;
					}
					_focalLightCurrentFadeTime = Mathf.Clamp(_focalLightCurrentFadeTime, 0, focalLightFadeTime);
					
					// Normalised fade progress; for example, a fade time of 2 and a current value
					// of 0.5 give 0.25, so the intensity sits a quarter of the way from the base
					// toward the base times focalLightOnEnemyMultiplier.
					float currentFadeTime = _focalLightCurrentFadeTime / focalLightFadeTime;
					
					focalLight.intensity = Mathf.Lerp(focalLightTime, focalLightTime * focalLightOnEnemyMultiplier, currentFadeTime);
				}
			}
			if (backLight != null)
			{
				backLight.enabled = true;
				backLight.intensity = backLightTimeOfDayValue * backLightWeatherMultiplierValue;
			}
			if (keyLight != null)
			{
				keyLight.enabled = true;
				keyLight.intensity = keyLightTimeOfDayValue * keyLightWeatherMultiplierValue;
			}
			if (fillLight != null)
			{
				fillLight.enabled = true;
				fillLight.intensity = fillLightTimeOfDayValue * fillLightWeatherMultiplierValue;
			}
		}
	}
}
