/*
 * Plays the base distance-trigger sound after a random delay, driven by music clip changes while
 * the trigger is entered. Entering subscribes to the music manager's clip changes and exiting
 * unsubscribes. A change to the required clip starts the delayed coroutine and any other clip
 * stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DarkTonic.MasterAudio;
using System.Runtime.CompilerServices;

public class PlaySoundRandomWait : DistanceTriggerBasedSound
{
	public Vector2 waitTime = new Vector2(0.5f, 1.5f);

	public bool requireMusicClipToPlay = false;
	public MusicManager.MusicClip clipRequiredForSound;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void TriggerEntered()
	{
		MusicManager.instance.OnClipChange += MusicManagerChangeClip;
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MusicManagerChangeClip(MusicManager.MusicClip musicClip)
	{
		if (musicClip == clipRequiredForSound)
		{
			StartCoroutine("RandomWait");
		}
		else
        {
			StopCoroutine("RandomWait");
		}
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void TriggerExited()
	{
		base.TriggerExited();

		MusicManager.instance.OnClipChange -= MusicManagerChangeClip;
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator RandomWait()
	{
		// The float Random.Range includes both ends, so (0.5, 1.5) waits between 0.5 and 1.5
		// seconds.
		yield return new WaitForSeconds(Random.Range(waitTime.x, waitTime.y));
		if (requireMusicClipToPlay == false || 
			(requireMusicClipToPlay == true && MusicManager.instance.ClipIsPlaying(clipRequiredForSound)))
		{
			// This skips playing once the manager's play count has reached its cap.
			if (MusicManager.instance.PlayClipCount >= MusicManager.instance.triggeredClipPlayMax)
			{
				yield break;
			}

			// Unsubscribing before playing stops later clip changes from starting the sound again.
			MusicManager.instance.OnClipChange -= MusicManagerChangeClip;

			PlaySound();
		}
	}
}
