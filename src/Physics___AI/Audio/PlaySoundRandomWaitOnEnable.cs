/*
 * Plays a sound that follows this transform each time the object is enabled, choosing at random
 * from randomSounds when any are set. It fades the sound out on disable or on the actor's death,
 * either at once or after a random wait between waitTime.x and waitTime.y. With
 * disableOnActorDeath set, the first disable latches _disabled, after which enables play nothing
 * and disables skip the fade.
 */
using DarkTonic.MasterAudio;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PlaySoundRandomWaitOnEnable : MonoBehaviour
{
    public PoolNames.MasterAudioSound sound;
    [Tooltip("If assigned, then sound will randomly use one of the random sounds instead of the assigned sound")]
    public PoolNames.MasterAudioSound[] randomSounds;
    public bool disableOnActorDeath;
    public Actor actor;
    public bool useRandomWait;
    public Vector2 waitTime;

    public PlaySoundResult _sound;
    public bool _isApplicationQuitting;
    public bool _disabled;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        if (_disabled)
        {
            return;
        }

        if (actor != null)
        {
            // Subscribed on each enable and removed on each disable, unless the application is
            // quitting.
            actor.onDeath += OnDeath;
        }

        if (randomSounds != null && randomSounds.Length > 0)
        {
            // Integer Random.Range excludes the upper bound, so the index is always valid; the
            // third argument is a random factor between 0.8 and 1.1.
            _sound = MasterAudio.PlaySound3DFollowTransformAndForget(randomSounds[Random.Range(0, randomSounds.Length)], transform, UnityEngine.Random.Range(.8f, 1.1f));
        }
        else
        {
            _sound = MasterAudio.PlaySound3DFollowTransformAndForget(sound, transform, UnityEngine.Random.Range(.8f, 1.1f));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        if (disableOnActorDeath)
        {
            _disabled = true;
        }

        if (_isApplicationQuitting == true)
        {
            return;
        }

        if (actor != null)
        {
            actor.onDeath -= OnDeath;
        }

        if (_sound == null)
        {
            return;
        }

        var actingSource = _sound.ActingVariation;
        if (actingSource == null)
        {
            return;
        }

        if (_sound.SoundPlayed == false)
        {
            // This only stops a RandomWait started by name on this component, as OnDeath starts
            // it.
            StopCoroutine("RandomWait");
            return;
        }

        if (_disabled)
        {
            return;
        }

        if (useRandomWait)
        {
            // The wait runs on the sound's variation component, so it keeps going after this
            // object is disabled.
            actingSource.StartCoroutine(RandomWait());
        }
        else
        {
            actingSource.FadeOutNow();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator RandomWait()
    {
        yield return new WaitForSeconds(Random.Range(waitTime.x, waitTime.y));

        var actingSource = _sound.ActingVariation;
        if (actingSource != null)
        {
            actingSource.FadeOutNow();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDeath(Actor actor)
    {
        if (_sound == null)
        {
            return;
        }
        if (useRandomWait)
        {
            // Started by name so that the string StopCoroutine in OnDisable can cancel it.
            StartCoroutine("RandomWait");
        }
        else
        {
            var actingSource = _sound.ActingVariation;
            if (actingSource != null)
            {
                actingSource.FadeOutNow();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ChangeSoundGroup(string inGroup)
    {
        if (actor != null)
        {
            actor.onDeath -= OnDeath;
        }

        var actingSource = _sound.ActingVariation;
        if (actingSource != null)
        {
            actingSource.FadeOutNow();
        }

        // The group string must match an enum member name exactly or Enum.Parse throws; the death
        // handler stays unsubscribed until the next enable.
        PoolNames.MasterAudioSound sound = (PoolNames.MasterAudioSound)System.Enum.Parse(typeof(PoolNames.MasterAudioSound), inGroup);
        _sound = MasterAudio.PlaySound3DFollowTransformAndForget(sound, transform);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnApplicationQuit()
    {
        _isApplicationQuitting = true;
    }
}
