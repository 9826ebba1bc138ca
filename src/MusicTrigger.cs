/*
 * Reacts to the player entering and leaving this trigger through overrides of TriggerOnlyByPlayer,
 * playing or stopping MusicManager clips. Entry playback waits playDelay seconds and can be gated
 * on another clip already playing. Every listed stop, on entry or exit, first sets that clip's
 * crossfade time to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DarkTonic.MasterAudio;
using System.Runtime.CompilerServices;

// EXAMPLE: Triggering music based on states

public class MusicTrigger : TriggerOnlyByPlayer
{
	[Header("Play OnEnter")]
	public bool playOnEnter = false;
	public MusicManager.MusicClip playClipEnter;
	[Tooltip("Only play if this clip is playing when the player enters trigger")]
	public MusicManager.MusicClip checkClipEnter;
	public float playDelay = 0f;

	[Header("Stop OnEnter")]
	public bool stopOnEnter = false;
	public List<MusicManager.MusicClip> stopClipsEnter;

	[Header("Play OnExit")]
	public bool playOnExit = false;
	public MusicManager.MusicClip playClipExit;
	[Tooltip("Only stop if this clip is playing when the player enters trigger")]
	public MusicManager.MusicClip checkClipExit;

	[Header("Stop OnExit")]
	public bool stopOnExit = false;
	public List<MusicManager.MusicClip> stopClipsExit;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterTriggerAction()
	{
		if (playOnEnter)
		{
			// The gate is checked inside the coroutine, so checkClipEnter must be playing after
			// the delay, not at the moment of entry.
			StartCoroutine(DelayPlay());
		}
        if (stopOnEnter)
        {
            foreach(var clip in stopClipsEnter)
            {
				MusicManager.instance.SetCurrentCrossFadeTime(clip, 0f);
				MusicManager.instance.StopMusic(clip);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator DelayPlay()
	{
		yield return new WaitForSeconds(playDelay);
        // None means no condition, so playClipEnter plays unconditionally once the delay has
        // passed.
        if (checkClipEnter == MusicManager.MusicClip.None || MusicManager.instance.ClipIsPlaying(checkClipEnter))
        {
			MusicManager.instance.PlayMusic(playClipEnter);
		}
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ExitTriggerAction()
	{
		if (playOnExit)
		{
			// Unlike entry, exit playback has no delay and no gating clip check.
			MusicManager.instance.PlayMusic(playClipExit);
		}
        if (stopOnExit)
        {
            foreach(var clip in stopClipsExit)
            {
				MusicManager.instance.SetCurrentCrossFadeTime(clip, 0f);
				MusicManager.instance.StopMusic(clip);
			}
        }
    }
}
