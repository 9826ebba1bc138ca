/*
 * Starts a music clip once per state entry, when normalized time reaches playTime. A required clip
 * can be set so that the change happens only over that specific current track.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class PlayMusicBehavior : BaseBehavior
{
	[Range(0, 1)]
	public float playTime;
	public MusicManager.MusicClip requireMusicClip;
	public MusicManager.MusicClip musicClip;

	public bool _played;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);
		_played = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateUpdate(animator, stateInfo, layerIndex);

		if(_played == false)
		{
			if(stateInfo.normalizedTime >= playTime)
			{
				// The flag is set before the clip check, so a mismatch is not retried later in the
				// same entry.
				_played = true;
				// None means no requirement: the clip is played whatever is currently playing.
				if(requireMusicClip == MusicManager.MusicClip.None)
				{
					MusicManager.instance.PlayMusic(musicClip);
				}
				else
				{
					if(MusicManager.instance.CurrentClip == requireMusicClip)
					{
						MusicManager.instance.PlayMusic(musicClip);
					}
				}
			}
		}
	}
}
