/*
 * Fires a callback once a playing sound reaches a set fraction of its clip's length. Callers
 * register a sound result, a fraction and an action, either directly or through a continuous sound
 * group. Update then polls every pending entry each frame. The instance is also published as a
 * static, and it keeps a separate list of distance-triggered sounds that callers add and remove.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TalneRex.Manager;
using UnityEngine;
using System;
using TalneRex;

public class AudioEventManager : AbstractGameManager
{
    /// <summary>
    /// Replaces the event list, so any entries registered before Init are dropped. Available reads
    /// the initialized flag that is set here.
    /// </summary>
    public override IEnumerator Init()
    {
        audioEvents = new List<AudioEvent>();
        
        _inst = this;
        initialized = true;
        yield break;
    }

    public bool initialized;

    public List<AudioEvent> audioEvents;

    public class AudioEvent
    {
        public PlaySoundResult playSoundResult;
        public float eventPercent;
        public Action eventCallback;
    }

    public List<DistanceTriggerBasedSound> _distanceTriggerBasedSounds = new List<DistanceTriggerBasedSound>();

    public static AudioEventManager _inst;
    public static AudioEventManager Inst => _inst;
    public static bool Available => GameManager.Available && _inst.initialized;

    public void AddAudioEvent(PlaySoundResult playSoundResult, float eventPercent, Action eventCallback)
    {
        audioEvents.Add(new AudioEvent()
        {
            playSoundResult = playSoundResult,
            eventPercent = eventPercent,
            eventCallback = eventCallback
        });
    }
    
    // A continuous sound group asks for a callback at a percent of the sound it plays.
    public void SendAudioEvent(float eventPercent, Action eventCallback, PlaySoundGroupContinuous inSource)
    {
        if (inSource != null && inSource._sound != null)
            AddAudioEvent(inSource._sound, eventPercent, eventCallback);
    }

    public void AddDistanceTriggerBasedSound(DistanceTriggerBasedSound inAdd)
    {
        _distanceTriggerBasedSounds.Add(inAdd);
    }
    
    public void RemoveDistanceTriggerBasedSound(DistanceTriggerBasedSound inRemove)
    {
        // Can be removed when the player isn't in the radius, so need to check.
        int rfIndex = _distanceTriggerBasedSounds.FindIndex((x) => { return x == inRemove; });
        if (rfIndex != -1)
            _distanceTriggerBasedSounds.RemoveAt(rfIndex);
    }

    public void Update()
    {
        // Walks backwards so that RemoveAt does not shift entries that have not been visited yet.
        for (int i = audioEvents.Count - 1; i >= 0; i--)
        {
            // A sound with no voices left has stopped, so its event is dropped without calling
            // back.
            if (audioEvents[i].playSoundResult.VoiceCount <= 0)
            {
                audioEvents.RemoveAt(i);
                continue;
            }

            var currentTime = audioEvents[i].playSoundResult.ActingVariation.CurrentTime;
            var clipTime = audioEvents[i].playSoundResult.ActingVariation.ActingClip.clip.length;
        
            // Example: 2 seconds into a 4-second clip gives 0.5, which fires an event registered
            // at 0.5 or below. Each event fires once and is then removed.
            var soundPercent = currentTime / clipTime;
            if (soundPercent >= audioEvents[i].eventPercent)
            {
                audioEvents[i].eventCallback();
                audioEvents.RemoveAt(i);
            }
        }
    }
}
