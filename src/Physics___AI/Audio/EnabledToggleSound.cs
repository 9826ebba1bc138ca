/*
 * Plays MasterAudio sounds when the component is enabled or disabled, and on enable also triggers
 * a playlist clip unless the group is NONE. Both paths store their results in _sounds. On enable,
 * the new batch is skipped while any stored variation is still sounding. Once the application is
 * quitting, the enable path does nothing.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using DarkTonic.MasterAudio;

public class EnabledToggleSound : MonoBehaviour
{
	public PoolNames.MasterAudioSound[] onEnableSounds;
	public PoolNames.MasterAudioSound[] onDisableSounds;
	public PoolNames.MasterAudioGroupNames toggledSound;

	[Range(0, 1f)]
	public float volume;

	public PlaySoundResult[] _sounds;
	public PlaySoundResult _sound;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
	{
		if (_isApplicationQuitting == true)
		{
			return;
		}

		if (toggledSound != PoolNames.MasterAudioGroupNames.NONE)
		{
			MasterAudio.TriggerPlaylistClip(toggledSound.ToString(), Time.time);
		}

		if (onEnableSounds.Length > 0)
		{
			if (_sounds != null)
            {
                foreach(var sound in _sounds)
                {
					if (MasterAudio.IsSourcePlaying(sound.ActingVariation))
                    {
						// This return leaves all of OnEnable, so a single stored variation that is
						// still playing blocks the whole new batch.
						return;
					}
                }
            }
			_sounds = new PlaySoundResult[onEnableSounds.Length];

			for (int i = 0; i < onEnableSounds.Length; i++)
			{
				_sounds[i] = MasterAudio.PlaySound(onEnableSounds[i], volume);
			}

		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnDisable()
	{
		if (onDisableSounds.Length > 0)
		{
			// This replaces the enable results, so the next OnEnable checks these disable sounds
			// instead.
			_sounds = new PlaySoundResult[onDisableSounds.Length];
			for (int i = 0; i < onDisableSounds.Length; i++)
			{
				_sounds[i] = MasterAudio.PlaySound(onDisableSounds[i], volume);
			}
		}
	}

    public bool _isApplicationQuitting;

    [MethodImpl(MethodImplOptions.NoInlining)]
	public void OnApplicationQuit()
	{
		// Set here so that any enable during shutdown plays nothing.
		_isApplicationQuitting = true;
	}
}
