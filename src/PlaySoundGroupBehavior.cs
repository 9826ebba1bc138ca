/*
 * Plays MasterAudio sounds at normalized-time points of an animation state. Each Sounds entry has
 * its own play time, optional stop time, optional attachment point and exit behaviour. Per-entry
 * played and stopped flags are cleared on entry and, with looping enabled, on each new loop.
 * Update fires due sounds and checks stop times. Exit and OnDisable apply the play-on-exit and
 * stop options. Execute can also swap in a surface-specific footstep clip taken from the
 * character's step data.
 */
using System;
using System.Runtime.CompilerServices;
using DarkTonic.MasterAudio;
using UnityEngine;

public partial class PlaySoundGroupBehavior : BaseBehavior
{
    [Tooltip("Play the sounds again when the animation loops.")]
	public bool repeatSoundsOnAnimationLoop;

    public Sounds[] sounds;

	/// <summary>
	/// Whole number of the animation loop last seen. It is compared with the floor of
	/// normalizedTime to detect that a new loop has started.
	/// </summary>
	public int _currentLoop;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ResetPlayed()
	{
		for (int i = 0; i < sounds.Length; ++i)
		{
			Sounds s = sounds[i];
			s.played = false;
			s.stopped = false;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);

		_currentLoop = 0;
		ResetPlayed();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateUpdate(animator, stateInfo, layerIndex);

		float currentTime = stateInfo.normalizedTime;

		if (repeatSoundsOnAnimationLoop)
		{
			// For example, normalizedTime 2.3 gives loop 2. That differs from the stored loop 1,
			// so all flags reset, and currentTime becomes 0.3 for threshold checks.
			int loop = Mathf.FloorToInt(stateInfo.normalizedTime);
			if (loop != _currentLoop)
			{
				_currentLoop = loop;
				ResetPlayed();
			}

			// Without looping, currentTime keeps rising past 1, and a sound that has already
			// played stays played for the rest of the entry.
			currentTime -= _currentLoop;
		}

		for (int i = 0; i < sounds.Length; ++i)
		{
			Sounds s = sounds[i];

			if (s.played == false && currentTime >= s.normalizedTime)
			{
				s.played = true;
				s.Execute(animator, character, currentTime, s.requireSurfaceType);
			}

			// Stop runs every frame for every sound. It acts only once a sound has played and its
			// own stop time is reached.
			s.Stop(currentTime, false);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateExit(animator, stateInfo, layerIndex);

		for (int i = 0; i < sounds.Length; ++i)
		{
			Sounds s = sounds[i];

			// A sound whose time was never reached can still play on exit. It is passed time 1 as
			// if the state had finished.
			if (s.playSoundOnStateExit && s.played == false)
			{
				s.played = true;
				s.Execute(animator, character, 1, s.requireSurfaceType);
			}

			// This stop applies whether or not the sound played on this entry.
			if (s.stopSoundOnStateExit)
			{
				s.stopped = true;
				s.InternalRemoveAndStop();
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnDisable()
	{
		// The null check lets OnDisable run even when no sounds array is assigned.
		if (sounds == null)
		{
			return;
		}

		for (int i = 0; i < sounds.Length; ++i)
		{
			Sounds s = sounds[i];

			if (s.stopOnDisable)
			{
				s.stopped = true;
				s.InternalRemoveAndStop();
			}
		}
	}

	[Serializable]
	public partial class Sounds
	{
		public PoolNames.MasterAudioSound sound;
		[Range(0, 1)]
		[Tooltip("When we want to call this. The time is in %. 0.5 means will call when the animation is half way")]
		public float normalizedTime;
		public bool attachSound;
		public bool stopOnDisable;
		public bool stopSound;
		[Range(0, 1)]
		public float stopSoundNormalizedTime;
		public bool stopSoundOnStateExit;
		public bool playSoundOnStateExit;

		[HideInInspector]
		public bool played;
		[HideInInspector]
		public bool stopped;
		public string attachmentPoint;

		public GroundSurfaceType requireSurfaceType;

		public PlaySoundResult _result;
		/// <summary>
		/// Step weight above which the snow footstep is swapped for the deep-snow clip and mixer
		/// group.
		/// </summary>
		public const float deepSnowDepth = 0.6f;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Execute(Animator inAnimator, Character inCharacter, float inCurrentTime, GroundSurfaceType inRequireSurfaceType)
		{
			// InternalRemoveAndStop is called before any new sound is started. This happens even
			// when sound is None.
			InternalRemoveAndStop();

			if (sound != PoolNames.MasterAudioSound.None)
			{
				Transform t = null;

				if (attachSound)
				{
					Transform attachPoint = null;
					if (inCharacter != null)
					{
						// With a character, the named attachment point is used. Otherwise the
						// nearest particle attachment prop transform under the animator is
						// searched.
						attachPoint = inCharacter.GetAttachmentPoint(attachmentPoint);
					}
					else
					{
						attachPoint = inAnimator.gameObject.FindComponentInSelfNearest<Transform>(TransformNames.G_PARTICLE_ATTACTMENT_PROP, true);
					}

					// If no attachment point is found, no sound is started for this call.
					if (attachPoint != null)
					{
						_result = MasterAudio.PlaySound3DFollowTransform(sound, attachPoint);
						t = attachPoint;
					}
				}
				else
				{
					_result = MasterAudio.PlaySound3DAtTransform(sound, inAnimator.transform);
					t = inAnimator.transform;
				}

				// The surface override needs a character and a result with an acting variation,
				// and it runs only when requireSurfaceType is All.
				if (inCharacter != null && _result != null && _result.ActingVariation != null)
				{
					if(requireSurfaceType == GroundSurfaceType.All)
					{
						if (sound == PoolNames.MasterAudioSound.SFX_Foley_Footstep_OnSnow)
						{
							if (inCharacter.CharacterStepsDataObject.deepSnowWeight != null)
							{
                                // For example, a weight of 0.7 exceeds 0.6, so the snow clip is
                                // replaced, set to not loop, routed to the deepSnowWeight mixer
                                // group and played on the variation's AudioSource.
                                if (inCharacter.CharacterStepsDataObject.weight > deepSnowDepth)
                                {
                                    _result.ActingVariation.audLocation = MasterAudio.AudioLocation.Clip;
                                    _result.ActingVariation.VarAudio.clip = inCharacter.CharacterStepsDataObject.GetSurefaceFromSnowFootsteps(inCharacter.CharacterStepsDataObject.soundFoleyOnSnow);
                                    _result.ActingVariation.VarAudio.loop = false;
                                    _result.ActingVariation.VarAudio.outputAudioMixerGroup = inCharacter.CharacterStepsDataObject.deepSnowWeight;
                                    _result.ActingVariation.VarAudio.Play();
                                }
                            }
						}
						else if (sound == PoolNames.MasterAudioSound.SFX_Foley_Footstep_OnDirt)
						{
							// The dirt override needs an assigned dirt clip source and does not
							// change the mixer group.
							if (inCharacter.CharacterStepsDataObject.soundFoleyOnDirt != null)
							{
								_result.ActingVariation.audLocation = MasterAudio.AudioLocation.Clip;
								_result.ActingVariation.VarAudio.clip = inCharacter.CharacterStepsDataObject.GetSurefaceFromDirtFootsteps(inCharacter.CharacterStepsDataObject.soundFoleyOnDirt);
								_result.ActingVariation.VarAudio.loop = false;
								_result.ActingVariation.VarAudio.Play();
							}
						}
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Stop(float inCurrentTime, bool force)
		{
			// Only a sound that has played is considered. With force false it stops once, when
			// stopSound is set and the time reaches stopSoundNormalizedTime.
			if (played == true && force == false)
			{
				if (stopped == false && stopSound)
				{
					if (inCurrentTime >= stopSoundNormalizedTime)
					{
						stopped = true;
						InternalRemoveAndStop();
					}
				}
			}
			else if(played == true)
			{
				// With force true, the played sound is only marked stopped and
				// InternalRemoveAndStop is not called.
				stopped = true;
			}
		}
	}
}
