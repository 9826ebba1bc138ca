/*
 * A distance-triggered sound whose clip is picked from sounds by Index. Changing the index while a
 * play is recorded restarts playback with the new sound. Index 2 lowers volume to 0.6, which later
 * index changes leave in place.
 */
using DarkTonic.MasterAudio;
using System.Runtime.CompilerServices;
using UnityEngine;

public class WeatherBasedSounds: DistanceTriggerBasedSound
{
    public PoolNames.MasterAudioSound[] sounds;

    public int Index
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value != _index)
            {
                _index = value;
                sound = sounds[_index];

                if (_acted == true)
                {
                    _acted = false;
                    PlaySound();
                }

                if (_index == 2)
                {
                    volume = 0.6f;
                }

            }

        }
    }

    public int _index;
    public bool _inTrigger;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void TriggerEntered()
	{
		_inTrigger = true;

		// Unlike the base, entry goes straight to PlaySound, which still ignores calls while
		// _acted is set.
		PlaySound();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void TriggerExited()
	{
		_inTrigger = false;

		base.TriggerExited();
    }
}
