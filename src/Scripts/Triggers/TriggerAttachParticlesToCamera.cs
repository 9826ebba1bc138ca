/*
 * Moves particle fields and particle systems under the main camera while the player is inside,
 * fading the fields' particle counts up on entry and down on exit. Enter reparents everything,
 * sets the field counts to zero and plays the other systems, and exit stops those systems. Update
 * ramps the counts over particleFieldFadeTime and, when an exit fade completes, moves everything
 * back under this trigger. OnDisable restores the captured counts and reparents at once.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Attaches all the particles in this to the camera and plays them when you enter the trigger.
/// </summary>
public class TriggerAttachParticlesToCamera : TriggerOnlyByPlayer
{
    public PAParticleField[] paParticleFields;
    public float particleFieldFadeTime;
    public ParticleSystem[] otherParticles;

    public float _currentFadeTime;
    public bool _entered;
    public bool _exited;
    public int[] _particleCounts;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
    {
        ForceEnter();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
    {
        ForceExit();
    }

    /// <summary>
    /// Force an enter
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ForceEnter()
    {
        // Counts are captured once, so every later enter fades toward the authored counts, not
        // toward a partly faded value.
        if (_particleCounts == null)
        {
            _particleCounts = new int[paParticleFields.Length];
            for (int i = 0; i < paParticleFields.Length; i++)
                _particleCounts[i] = paParticleFields[i].particleCount;
        }
        Camera camera = Camera.main;
        // Without a main camera the objects stay under this trigger.
        Transform parent = camera != null ? camera.transform : transform;
        for (int i = 0; i < paParticleFields.Length; i++)
        {
            // With worldPositionStays false the local offset is kept, so each object sits relative
            // to the camera as it sat relative to this trigger.
            paParticleFields[i].transform.SetParent(parent, false);
            paParticleFields[i].UpdateParticleCount(0);
        }
        for (int i = 0; i < otherParticles.Length; i++)
        {
            otherParticles[i].transform.SetParent(parent, false);
            otherParticles[i].Play();
        }
        _entered = true;
        _exited = false;
        _currentFadeTime = 0f;
    }

    /// <summary>
    /// Force an exit
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ForceExit()
    {
        if (!_entered)
            return;
        for (int i = 0; i < otherParticles.Length; i++)
            otherParticles[i].Stop();
        _entered = false;
        _exited = true;
        _currentFadeTime = 0f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update()
    {
        base.Update();
        if (!_entered && !_exited)
            return;
        _currentFadeTime += Time.deltaTime;
        // Example: a fade time of 2 with 0.5 seconds elapsed gives 0.25, so a field authored at
        // 400 shows 100 while fading in and 300 while fading out; a fade time of 0 jumps straight
        // to the end.
        float percent = particleFieldFadeTime > 0f ? Mathf.Clamp01(_currentFadeTime / particleFieldFadeTime) : 1f;
        for (int i = 0; i < paParticleFields.Length; i++)
            paParticleFields[i].UpdateParticleCount(Mathf.RoundToInt(_particleCounts[i] * (_entered ? percent : 1f - percent)));
        if (_exited && percent >= 1f)
        {
            AttachBack();
            _exited = false;
        }
    }

    // The particles go back under this trigger.
    public void AttachBack()
    {
        for (int i = 0; i < paParticleFields.Length; i++)
            paParticleFields[i].transform.SetParent(transform, false);
        for (int i = 0; i < otherParticles.Length; i++)
            otherParticles[i].transform.SetParent(transform, false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDisable()
    {
        base.OnDisable();
        if (_particleCounts != null)
        {
            for (int i = 0; i < paParticleFields.Length; i++)
                paParticleFields[i].UpdateParticleCount(_particleCounts[i]);
            AttachBack();
        }
        _entered = _exited = false;
    }
}
