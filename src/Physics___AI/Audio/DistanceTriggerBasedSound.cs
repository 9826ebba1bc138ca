/*
 * Plays a 3D sound when enabled, but only if the player, or failing that a camera, is within the
 * first child AudioSource's max distance or overrideDistance. _acted records that a play was
 * attempted in range. On disable it is cleared only once the sound has finished, so re-enabling
 * while the sound still plays does not start a second copy.
 */
using DarkTonic.MasterAudio;
using System.Runtime.CompilerServices;
using UnityEngine;

public class DistanceTriggerBasedSound : MonoBehaviour
{
    public PoolNames.MasterAudioSound sound;
    public float volume;
    public float pitch;

    [Tooltip("If is more than 0, means we will use this for distance check instead from audio source max distance")]
    public float overrideDistance = 0f;

    public PlaySoundResult _soundPlaying;
    public bool _acted;
    public AudioSource _firstSource;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
	{
		// Without a child AudioSource PlaySound returns at once, since this source's maxDistance
		// is the default range.
		_firstSource = GetComponentInChildren<AudioSource>();
    }

    // when enable and disable, only perform the player distance checks
    // maintaining idential actions between enable and disable will lead to infinite loop
    // so only perform one action per enable/disable and use SoundPlaying to maintain states

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
	{
		TriggerEntered();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
	{
		TriggerExited();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void TriggerEntered()
	{
		// don't play again while already acted
		if (_acted == true)
		{
			return;
		}

		PlaySound();
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void PlaySound()
    {
        if (_firstSource == null)
        {
            return;
        }

        if (_acted == true)
        {
            return;
        }

        // Set before the range check; CheckDistance clears it when out of range, so a later enable
        // can try again.
        _acted = true;

        // The listener position falls back from the player to CameraManager to the main camera; if
        // none exists, _acted stays true and nothing plays.
        if (PlayerController.Instance != null)
        {
            CheckDistance(PlayerController.Instance.transform.position);
        }
        else if (CameraManager.inst != null)
        {
            CheckDistance(CameraManager.inst.transform.position);

        }
        else if (Camera.main != null)
        {
            CheckDistance(Camera.main.transform.position);
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void TriggerExited()
	{
		if (_soundPlaying == null ||
			_soundPlaying.ActingVariation == null)
		{
			return;
		}
		if (!MasterAudio.IsSourcePlaying(_soundPlaying.ActingVariation))
		{
			_acted = false;
			_soundPlaying = null;
		}
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckDistance(Vector3 inPlayerPosition)
	{
		// Squared distances are compared, so with overrideDistance 10 a listener 12 units away
		// gives 144 > 100 and counts as out of range.
		var distance = (transform.position - inPlayerPosition).sqrMagnitude;
		var maxVariationDistance = _firstSource.maxDistance;
		if (overrideDistance > 0)
		{
			maxVariationDistance = overrideDistance;
		}

		if (distance > maxVariationDistance * maxVariationDistance)
		{
			_acted = false;
			return;
		}
		if (_acted == false)
		{
			return;
		}

		// play music
		_acted = true;

		// position the source where the player is
		if (MasterAudio.HasAsyncSpawnCompleted(_firstSource.gameObject) == true)
		{
			_firstSource.transform.position = inPlayerPosition;
		}
		// The sound is placed at the listener position passed in, not at this object.
		_soundPlaying = MasterAudio.PlaySound3DAtVector3(sound, inPlayerPosition, volume, pitch);
    }
}
