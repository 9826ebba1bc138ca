/*
 * On enable, registers the cloth, dynamic bone wind object, animator wind object and weather sound
 * with the WeatherManager, each only when its flag is set and its reference assigned; on disable,
 * unregisters the same ones. The flags are read again on disable, so changing one while enabled
 * can leave a registration without its matching removal.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Serialization;

public class WeatherObject : MonoBehaviour
{
    public bool registerCloth;
    public UnityEngine.Cloth cloth;
    public bool registerDynamicBone;
    public DynamicBoneWindObject dynamicBoneWindObject;
    public bool registerAnimatorWindObject;
    public AnimatorWindObject animatorWindObject;
    public bool registerWeatherBasedSound;
    public WeatherBasedSounds weatherBasedSound;

    [MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
    {
        if (_weatherManager == null)
        {
            _weatherManager = WeatherManager.Inst;
        }
    }

    public WeatherManager _weatherManager;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        // Fetched again here when Awake found no instance.
        if (_weatherManager == null)
        {
            _weatherManager = WeatherManager.Inst;
        }

        if (registerWeatherBasedSound && weatherBasedSound != null)
        {
            _weatherManager.RegisterWeatherBasedSound(weatherBasedSound);
        }

        if (registerCloth && cloth != null)
        {
            _weatherManager.RegisterCloth(cloth);
        }

        if (registerDynamicBone && dynamicBoneWindObject != null)
        {
            _weatherManager.RegisterDynamicBoneWindObject(dynamicBoneWindObject);
        }

        if (registerAnimatorWindObject && animatorWindObject != null)
        {
            _weatherManager.RegisterAnimatorWindObject(animatorWindObject);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        if (registerWeatherBasedSound && weatherBasedSound != null)
        {
            // Unregistering goes through WeatherManager.Inst directly rather than through the
            // cached field.
            WeatherManager.Inst.UnregisterWeatherBasedSound(weatherBasedSound);
        }

        if (registerCloth && cloth != null)
        {
            WeatherManager.Inst.UnregisterCloth(cloth);
        }

        if (registerDynamicBone && dynamicBoneWindObject != null)
        {
            WeatherManager.Inst.UnregisterDynamicBoneWindObject(dynamicBoneWindObject);
        }

        if (registerAnimatorWindObject && animatorWindObject != null)
        {
            WeatherManager.Inst.UnregisterAnimatorWindObject(animatorWindObject);
        }
    }
}
