/*
 * Plays a footstep sound when the player's own transform enters this trigger, with a cooldown that
 * blocks repeats. OnTriggerEnter checks the collider, the re-trigger flag and _nextStepTime. It
 * then starts WaitToAllowReTrigger, which holds _waitForReTrigger true for reTriggerTime seconds.
 * When the configured situation is Escape and it has sounds, one of them plays at this transform.
 * Otherwise the step goes to SetupFootstepAction with the player's collider.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Rendering;
using System.Runtime.CompilerServices;

public abstract class TriggeredFootstep : Footstep
{
    [Serializable]
    public class TriggeredFootstepContainer : FootstepContainer
    {
        [Header("Surface Type")]
        public GroundSurfaceType type;
        [Header("Volume")]
        [Range(0,1)]
        public float maxVolume = 1f;
        [Header("Positioning")]
        public bool useFootstepRotation = false;
    }
    /// <summary>
    /// Seconds after an accepted entry during which further entries are ignored.
    /// </summary>
    public float reTriggerTime;

    public bool _waitForReTrigger;
    [Tooltip("No step plays before this time")]
    public float _nextStepTime;
    public FootstepSituation _dynamicSituation = new FootstepSituation();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        // Deactivating the GameObject stops its coroutines before WaitToAllowReTrigger can clear
        // the flag. Resetting it here keeps later entries from being blocked.
        _waitForReTrigger = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator WaitToAllowReTrigger()
    {
        _waitForReTrigger = true;
        yield return new WaitForSeconds(reTriggerTime);
        _waitForReTrigger = false;
        yield break;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerEnter(Collider col)
    {
        if (col != null && !_waitForReTrigger)
        {
            // Only the player's root transform counts, so a collider on a child object of the
            // player does not trigger a step.
            if (Player.Instance.transform == col.transform)
            {
                if (Time.time >= _nextStepTime)
                {
                    // The cooldown starts before any sound plays, so it applies whichever branch
                    // runs.
                    StartCoroutine(WaitToAllowReTrigger());
                    // Situations other than Escape pass null, which routes the step to
                    // SetupFootstepAction.
                    if (_dynamicSituation.currentSituation == PoolNames.DynamicSituation.Escape)
                    {
                        PlayFootstepAudio(_dynamicSituation);
                    }
                    else
                    {
                        PlayFootstepAudio(null);
                    }
                }
            }
        }
    }

    // Plays the step on the player's collider; a situation given plays its own sounds instead.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayFootstepAudio(FootstepSituation inSituation)
    {
        if (inSituation != null && inSituation.sounds != null && inSituation.sounds.Length > 0)
        {
            // With int bounds, Random.Range excludes the maximum, so with 3 sounds the index is 0,
            // 1 or 2.
            inSituation.sounds[UnityEngine.Random.Range(0, inSituation.sounds.Length)].Play(transform);
            return;
        }

        SetupFootstepAction(Player.Instance.GetComponent<Collider>());
    }

    [Serializable]
    public class FootstepSituation
    {
        public PoolNames.DynamicSituation currentSituation;
        [Tooltip("The footstep sounds of this situation")]
        public PoolNames.MasterAudioSound[] sounds;
    }
}
