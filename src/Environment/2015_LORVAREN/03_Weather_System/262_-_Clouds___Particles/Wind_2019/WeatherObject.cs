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
            _weatherManager = WeatherManager.Instance;
        }
    }

    public WeatherManager _weatherManager;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        if (_weatherManager == null)
        {
            _weatherManager = WeatherManager.Instance;
        }

        if (registerWeatherBasedSound && weatherBasedSound != null)
        {
            _weatherManager.AddWeatherBasedSound(weatherBasedSound);
        }

        if (registerCloth && cloth != null)
        {
            _weatherManager.RegisterCloth(cloth);
        }

        if (registerDynamicBone && dynamicBoneWindObject != null)
        {
            _weatherManager.RegisterDynamicBone(dynamicBoneWindObject);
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
            WeatherManager.Instance.RemoveWeatherBasedSound(weatherBasedSound);
        }

        if (registerCloth && cloth != null)
        {
            WeatherManager.Instance.DestroyedCloth(cloth);
        }

        if (registerDynamicBone && dynamicBoneWindObject != null)
        {
            WeatherManager.Instance.DestroyedDynamicBone(dynamicBoneWindObject);
        }

        if (registerAnimatorWindObject && animatorWindObject != null)
        {
            WeatherManager.Instance.DestroyedAnimatorWindObject(animatorWindObject);
        }
    }
}
