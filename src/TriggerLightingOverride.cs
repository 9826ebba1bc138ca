/*
 * Applies lighting overrides while the player is inside: each enabled group (ambient, sun, moon,
 * reflections, volumetric light) creates an effect from its manager, and the time of day can be
 * frozen at a set value. Entry may be delayed by waitToFadeInTime through a coroutine. Exit
 * cancels a pending delay and creates a second round of effects for the same groups, with scaled
 * fade times. Exit reads the same flags again, so changing a flag while the player is inside makes
 * exit act on a different set.
 */
using TalneRex;
using TalneRex.FullScreenEffects;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AwesomeTechnologies.Vegetation;
using System.Runtime.CompilerServices;

public class TriggerLightingOverride : TriggerOnlyByPlayer
{
	[Header("Ambient")]
	public bool overrideAmbient;
	[HideInInspector]
	public Gradient skyColor;
	[HideInInspector]
	public Gradient equatorColor;
	[HideInInspector]
	public Gradient groundColor;
	[Header("Sun")]
	public bool overrideSun;
	[Tooltip("x axis = 0-1 (0 is start of day 1 is the end), y axis = light intensity")]
	public AnimationCurve sunLightIntensity;
	[Header("Moon")]
	public bool overrideMoon;
	[Tooltip("x axis = 0-1 (0 is start of day 1 is the end), y axis = light intensity")]
	public AnimationCurve moonLightIntensity;
	[Header("Reflection Probe")]
	public bool overrideReflections;
	public AnimationCurve probeReflectionIntensity;
	[Header("Time Of Day")]
	public bool overrideTimeOfDay;
	public float timeOfDay;
	[Header("Volumetric light")]
	public bool overrideVolumetricLight;
	public bool useVolumetricLight;
	/// <summary>
	/// overrideTime is the fade length in seconds of each effect made on entry; exit multiplies it
	/// by the TransitionMultiplier key.
	/// </summary>
	[Header("Fade Time")]
	public float overrideTime;
	/// <summary>
	/// Delay in seconds before the overrides start; zero or less applies them at once.
	/// </summary>
	public float waitToFadeInTime;

	public AzureSky_Controller _skyControl;

	/// <summary>
	/// Handle of the pending delay so exit can stop it; null when no delay is running.
	/// </summary>
	private Coroutine _fadeInRoutine;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public IEnumerator WaitToFadeIn()
	{
		// WaitForSeconds uses scaled game time, so a slowed clock stretches the delay.
		yield return new WaitForSeconds(waitToFadeInTime);
		DoEnterTriggerAction();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DoEnterTriggerAction()
	{
		//Ambient.
		if (overrideAmbient)
		{
			RenderSettingsEffect effect = SingletonManager.Get<RenderSettingsManager>().CreateEffect();
			effect.skyColor = skyColor;
			effect.equatorColor = equatorColor;
			effect.groundColor = groundColor;
			effect.fadeOutTime = overrideTime;
			effect.play = true;
		}
		//Sun.
		if (overrideSun)
		{
			LightingSettingsEffect effect = SingletonManager.Get<LightingSettingsManager>().CreateLightingSettingsEffect();
			effect.sunLightIntensity = sunLightIntensity;
			effect.fadeOutTime = overrideTime;
			// The play mode tells the lighting effect which curve to use; sun, moon and
			// reflections each get their own effect.
			effect.playMode = LightingSettingsEffect.PlayMode.SunIntensityCurve;
			effect.play = true;
		}

		if (overrideMoon)
		{
			LightingSettingsEffect effect = SingletonManager.Get<LightingSettingsManager>().CreateLightingSettingsEffect();
			effect.moonLightIntensity = moonLightIntensity;
			effect.fadeOutTime = overrideTime;
			effect.playMode = LightingSettingsEffect.PlayMode.MoonIntensityCurve;
			effect.play = true;
		}

		if (overrideReflections)
		{
			LightingSettingsEffect effect = SingletonManager.Get<LightingSettingsManager>().CreateLightingSettingsEffect();
			effect.probeReflectionIntensity = probeReflectionIntensity;
			effect.fadeOutTime = overrideTime;
			effect.playMode = LightingSettingsEffect.PlayMode.ProbeReflectionIntensityCurve;
			effect.play = true;
		}

		if (overrideTimeOfDay)
		{
			// Speed 0 stops the clock first, so the set time of day stays put instead of moving
			// on.
			SingletonManager.Get<WeatherManager>().SetSimulationSpeed(0);
			SingletonManager.Get<WeatherManager>().SetTimeOfDay(timeOfDay);
		}

		if (overrideVolumetricLight)
		{
			if (_skyControl == null)
				_skyControl = FindObjectOfType<AzureSky_Controller>();
			LightingSettingsEffect effect = SingletonManager.Get<LightingSettingsManager>().CreateLightingSettingsEffect();
			effect.fadeOutTime = overrideTime;
			// useVolumetricLight picks whether the area turns volumetric light on or off.
			if (useVolumetricLight)
				effect.playMode = LightingSettingsEffect.PlayMode.EnableVolumetricLight;
			else
				effect.playMode = LightingSettingsEffect.PlayMode.DisableVolumetricLight;
			effect.play = true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
		// With a delay, the coroutine handle is stored so that exit can cancel it.
		if (waitToFadeInTime > 0)
			_fadeInRoutine = StartCoroutine(WaitToFadeIn());
		else
			DoEnterTriggerAction();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
		// Leaving before the delay ends stops the coroutine, so the entry overrides are never
		// applied, though the exit effects below still run.
		if (_fadeInRoutine != null)
		{
			StopCoroutine(_fadeInRoutine);
			_fadeInRoutine = null;
		}
		// Runs on every exit, whether or not overrideTimeOfDay is set, so the weather clock is set
		// running at speed 1.
		SingletonManager.Get<WeatherManager>().SetSimulationSpeed(1);
		if (overrideAmbient)
		{
			RenderSettingsEffect renderSettingsEffect = SingletonManager.Get<RenderSettingsManager>().CreateEffect();
			// The exit fade is overrideTime times the TransitionMultiplier key: 2 s with a
			// multiplier of 1.5 gives 3 s. These effects get no colours or curves from this
			// trigger, only a mode and a fade time.
			renderSettingsEffect.fadeOutTime = overrideTime * KernelHelper.GetKeyFloatValue("TransitionMultiplier");
			renderSettingsEffect.updateCubemap = true;
			renderSettingsEffect.play = true;
		}
		if (overrideSun)
		{
			LightingSettingsEffect lightingSettingsEffect = SingletonManager.Get<LightingSettingsManager>().CreateLightingSettingsEffect();
			lightingSettingsEffect.fadeOutTime = overrideTime * KernelHelper.GetKeyFloatValue("TransitionMultiplier");
			lightingSettingsEffect.playMode = LightingSettingsEffect.PlayMode.SunIntensityCurve;
			lightingSettingsEffect.play = true;
		}
		if (overrideMoon)
		{
			LightingSettingsEffect lightingSettingsEffect = SingletonManager.Get<LightingSettingsManager>().CreateLightingSettingsEffect();
			lightingSettingsEffect.fadeOutTime = overrideTime * KernelHelper.GetKeyFloatValue("TransitionMultiplier");
			lightingSettingsEffect.playMode = LightingSettingsEffect.PlayMode.MoonIntensityCurve;
			lightingSettingsEffect.play = true;
		}
		if (overrideReflections)
		{
			LightingSettingsEffect lightingSettingsEffect = SingletonManager.Get<LightingSettingsManager>().CreateLightingSettingsEffect();
			lightingSettingsEffect.fadeOutTime = overrideTime * KernelHelper.GetKeyFloatValue("TransitionMultiplier");
			lightingSettingsEffect.playMode = LightingSettingsEffect.PlayMode.ProbeReflectionIntensityCurve;
			lightingSettingsEffect.play = true;
		}
		if (overrideVolumetricLight)
		{
			if (_skyControl == null)
				_skyControl = FindObjectOfType<AzureSky_Controller>();
			LightingSettingsEffect lightingSettingsEffect = SingletonManager.Get<LightingSettingsManager>().CreateLightingSettingsEffect();
			lightingSettingsEffect.fadeOutTime = overrideTime * KernelHelper.GetKeyFloatValue("TransitionMultiplier");
			// Exit picks the opposite of the entry mode: an area that enabled volumetric light
			// disables it on leaving, and the other way round.
			lightingSettingsEffect.playMode = useVolumetricLight ? LightingSettingsEffect.PlayMode.DisableVolumetricLight : LightingSettingsEffect.PlayMode.EnableVolumetricLight;
			lightingSettingsEffect.play = true;
		}
	}
}
