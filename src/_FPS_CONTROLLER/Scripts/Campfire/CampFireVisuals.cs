/*
 * Drives a campfire's look and sound from animation curves. Init caches the starting light
 * intensities, particle scale, particle start lifetimes and emission colors. The scale methods and
 * AdjustBasedOnCurveValue then multiply or blend against those cached values. Init has to run
 * first, because it allocates the arrays the other methods index. ScaleUpFire, ScaleFireFull and
 * ScaleDownFire each offset their curve time by _curFullCurveTime, and the up and down methods
 * also refresh the cached curve end times.
 */
using System;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TalneRex;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class CampfireVisuals
{
    public PoolNames.MasterAudioSound campfireLoopSound;
    public PoolNames.MasterAudioSound campfireStartSound;

    public AnimationCurve scaleUpCurve;
    public AnimationCurve scaleDownCurve;
    public AnimationCurve scaleFullCurve;

    public Light[] lights;
    public LightFlickering[] lightsFlickering;

    public ParticleScaler fireParticlesParent;

    public Renderer ashes;
    public Renderer wood;

    public void Init()
    {
        _campfireLoopSound = MasterAudio.PlaySound(campfireLoopSound);
        // The cached values are the full-strength references: a later curve value of 1 restores
        // them and 0.5 halves them.
        _lightsIntensity = new float[lights.Length];
        for (int i = 0; i < lights.Length; i++)
        {
            _lightsIntensity[i] = lights[i].intensity;
        }

        // Only the x scale is stored, and the scale methods apply it uniformly on all three axes.
        _particleScale = fireParticlesParent.transform.localScale.x;
        _particleLifetimes = new float[fireParticlesParent.m_particles.Length];
        for (int i = 0; i < fireParticlesParent.m_particles.Length; i++)
        {
            _particleLifetimes[i] = fireParticlesParent.m_particles[i].main.startLifetimeMultiplier;
        }

        _ashesEmissive = ashes.material.GetColor("_EmissionColor");
        _woodEmissive = wood.material.GetColor("_EmissionColor");
    }

    public DarkTonic.MasterAudio.PlaySoundResult _campfireLoopSound;
    public float[] _lightsIntensity;

    public float _particleScale;
    private float[] _particleLifetimes;

    public Color _ashesEmissive;
    public Color _woodEmissive;

    public float _curFullCurveTime;

    public void ScaleDownFire(float time)
    {
        // A curve's end time is its last key's time, so each curve needs at least one key.
        _curveUpEndTime = scaleUpCurve[scaleUpCurve.length - 1].time;
        _curveDownEndTime = scaleDownCurve[scaleDownCurve.length - 1].time;

        // The combined time is mapped from the up curve's span onto the down curve's span before
        // the down curve is sampled.
        float remap = (time + _curFullCurveTime).Remap<float>(0, _curveUpEndTime, 0, _curveDownEndTime);
        fireParticlesParent.transform.localScale = scaleDownCurve.Evaluate(remap) * _particleScale * Vector3.one;

        // Example: a remap of half the down curve's end gives lerpTime 0.5, an ashes fade of 0.285
        // and wood emission at half its cached color.
        float lerpTime = Mathf.InverseLerp(0, _curveDownEndTime, remap);
        float ashesColorFade = Mathf.Lerp(0.57f, 0, lerpTime);                                // ashes color blending Desaturation  
        ashes.material.SetColor("_EmissionColor", Color.Lerp(Color.black, _ashesEmissive, ashesColorFade));
        wood.material.SetColor("_EmissionColor",  Color.Lerp(Color.black, _woodEmissive,       lerpTime));  // wood color blending

        // Once the down curve's end is reached, the particle scaler is reset.
        if (remap >= _curveDownEndTime)
        { 
            fireParticlesParent.Reset(); 
        }
    }

    /// <summary>
    /// Example: a curveValue of 0.5 halves each light's cached intensity and each particle system's
    /// cached start lifetime.
    /// </summary>
    public void AdjustBasedOnCurveValue(float curveValue)
    {
        for (var i = 0; i < lights.Length; i++)
        {
            lights[i].intensity = _lightsIntensity[i] * curveValue;
        }

        for (var i = 0; i < lightsFlickering.Length; i++)
        {
            // The flickering animators are stepped by hand on each call, using the frame's delta
            // time.
            lightsFlickering[i].m_Animator.Update(Time.deltaTime);
        }

        for (var i = 0; i < fireParticlesParent.m_particles.Length; i++)
        {
            ParticleSystem.MainModule m = fireParticlesParent.m_particles[i].main;
            // MainModule is a struct handle, so setting a value through the local copy still
            // writes to the particle system.
            m.startLifetime = _particleLifetimes[i] * curveValue;
        }
    }

    public void StartCampfireSounds()
    {
        // Checking IsPlaying keeps a second loop from stacking, and the start sound plays only
        // alongside a fresh loop, at the fire's position.
        if (!_campfireLoopSound.IsPlaying)
        {
            _campfireLoopSound = MasterAudio.PlaySound(campfireLoopSound);
            MasterAudio.PlaySound3DAtVector3(campfireStartSound, fireParticlesParent.transform.position);
        }
    }

    public void ScaleFireFull(float time)
    {
        fireParticlesParent.transform.localScale =
            scaleFullCurve.Evaluate(time + _curFullCurveTime) * _particleScale * Vector3.one;
    }

    public float _curveUpEndTime;
    public float _curveDownEndTime;
    public void ScaleUpFire(float time)
    {
        _curveUpEndTime = scaleUpCurve[scaleUpCurve.length - 1].time;
        _curveDownEndTime = scaleDownCurve[scaleDownCurve.length - 1].time;

        fireParticlesParent.transform.localScale =
            scaleUpCurve.Evaluate(time + _curFullCurveTime) * _particleScale * Vector3.one;

        // lerpTime uses time alone, without _curFullCurveTime. The ashes blend at 1 minus the
        // fade, so they go from 0.43 of their cached emission at time 0 to full at the up curve's
        // end, while the wood rises from black to full.
        float lerpTime = Mathf.InverseLerp(0, _curveUpEndTime, time);
        float ashesColorFade = Mathf.Lerp(0.57f, 0, lerpTime);                                // ashes color blending Desaturation  

        ashes.material.SetColor("_EmissionColor", Color.Lerp(Color.black, _ashesEmissive, 1 - ashesColorFade));
        wood.material.SetColor("_EmissionColor",  Color.Lerp(Color.black, _woodEmissive,      lerpTime)); // wood color blending 
    }

    public void OnDisable()
    {
        if (_ashesEmissive != null)
            ashes.material.SetColor("_EmissionColor", _ashesEmissive);
        if (wood != null && _woodEmissive != null)
            wood.material.SetColor("_EmissionColor", _woodEmissive);
    }

    public void StopFire()
    {
        // Stops only the variation currently playing the loop, and does nothing if it has already
        // stopped.
        if (_campfireLoopSound.IsPlaying)
        {
            _campfireLoopSound.ActingVariation.Stop();
        }
    }

    public float _curUpTime;
    public float _curDownTime;

    public bool _wasScalingDown;
}
