/*
 * Counts up the time since the object was enabled and plays a warning sound once near the end. It
 * scales the glow light along a curve as the countdown runs. When the lifetime is reached, it asks
 * the race-to-death RPC bank to handle the explosion at its pose and then deactivates itself.
 * OnEnable resets the timer and the warning flag, so each enable starts a fresh countdown.
 * OnDisable stops the glow and restores the light intensity captured in Awake.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class StickyBomb : MonoBehaviour
{
    [Tooltip("How long after sticking to the surface does this explode")]
    public float lifetime;

    public PoolNames.MasterAudioSound onEnableSound;
    public ParticleSystem onEnableParticleSystem;
    public ParticleSystem glowParticleSystem;

    public Light glowLight;
    public AnimationCurve lightPulseBeforeBurst;

    public float warningSoundTime;
    public PoolNames.MasterAudioSound warningSound;

    [Header("Explosions")]
    public PoolNames.PoolManagerObj explosion;

    [Header("Pullswitch Reveal")]
    public float pullswitchRevealRange;

    public bool _warningSoundPlayed;

    public float _lightStartIntensity;

    public float _currentLifeTime;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // Captured once, so Update always scales from the original value and OnDisable can put it
        // back.
        _lightStartIntensity = glowLight.intensity;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        glowParticleSystem.Stop();
        glowLight.intensity = _lightStartIntensity;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        _currentLifeTime = 0f;
        _warningSoundPlayed = false;
        onEnableSound.Play(transform);
        onEnableParticleSystem.Play();
        glowParticleSystem.Play();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Explode()
    {
        GameMode_RaceToDeath.RPCBank.HandleMolotovCocktailExplode(transform.position, transform.rotation, StickyBombPoolHelper._attacker, true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        _currentLifeTime += Time.deltaTime;

        // Example: with lifetime 5 and warningSoundTime 1, the warning plays on the first frame at
        // or past 4 seconds. The flag keeps it to once per enable.
        if (!_warningSoundPlayed && _currentLifeTime >= lifetime - warningSoundTime)
        {
            _warningSoundPlayed = true;
            warningSound.Play(transform);
        }

        // The curve is read with normalized time, 0 at enable and 1 at explosion, so at 2.5 of 5
        // seconds it samples the curve at 0.5.
        glowLight.intensity = _lightStartIntensity * lightPulseBeforeBurst.Evaluate(_currentLifeTime / lifetime);

        if (_currentLifeTime >= lifetime)
        {
            Explode();
            // Deactivating runs OnDisable and halts further Update calls, so Explode fires once
            // per enable.
            gameObject.SetActive(false);
        }
    }
}
