/*
 * Plays one chosen MasterAudio sound a single time, when the component starts.
 */
using UnityEngine;

using DarkTonic.MasterAudio;
using System.Runtime.CompilerServices;

public class PlaySoundOnStart : MonoBehaviour
{
	public PoolNames.MasterAudioSound sound;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
	{
		MasterAudio.PlaySound(sound);
    }
}
