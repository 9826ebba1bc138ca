/*
 * Shows a text message when the player enters, can start a storm, and can send the player back to
 * where they entered if they stay too long. Entry records the player's position and rotation and
 * starts _teleportCountdown. Update counts it down and teleports at zero, and exit sets it to zero
 * to cancel.
 */
using TalneRex;
using TalneRex.Data;
using UnityEngine;
using TalneRex.Audio;
using System.Runtime.CompilerServices;

public class TriggerShowGenericOnScreenMessage : TriggerOnlyByPlayer
{
	public string text;
	public bool setStorm;
	[Tooltip("Do we want to teleport the player out this trigger")]
	public bool teleportOut;
	[Tooltip("How long the player stay inside this trigger to get teleport out")]
	public float teleportTime;
	public PoolNames.MasterAudioSound showMessageSound;
	public PoolNames.MasterAudioSound teleportSound;

	public float _teleportCountdown;
	public Vector3 _enterPosition;
	public Quaternion _enterRotation;
	public Vector3 _enterVelocity;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
		// The storm starts only when the totem's numeric value is at least that of Water.
		if (setStorm && (int)GlobalData.instance.totem.value >= (int)GlobalData.Totem.Water)
			WeatherManager.Thunderous();

		GenericOnScreenMessage ps = UIManager.Instance._genericOnScreenMessage;
		// Without the message UI nothing else runs, including the teleport setup.
		if (ps == null)
			return;

		if (showMessageSound != PoolNames.MasterAudioSound.None)
		{
			// A sound turned almost silent (below 0.1) is raised to full volume before it plays.
			if (SingletonManager.Get<AudioManager>().GetVolume(showMessageSound) < 0.1f)
				SingletonManager.Get<AudioManager>().SetVolume(showMessageSound, 1f);
			TalneRex.Audio.TriggerableAudio triggerableAudio = Player.Local.gameObject.AddComponent<TalneRex.Audio.TriggerableAudio>();
			triggerableAudio.playSoundName = showMessageSound;
			triggerableAudio.Play();
		}

		ps.Show(text);

		if (teleportOut == false)
			return;

		// With teleportTime at 5, staying 5 s sends the player back; a value of 0 or less never
		// starts the countdown.
		_teleportCountdown = teleportTime;
		_enterPosition = Player.Local.transform.position;
		_enterRotation = Player.Local.transform.rotation;
		CharacterController characterController = Player.Local.characterController;
		_enterVelocity = characterController.velocity;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
		_teleportCountdown = 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Update()
	{
		base.Update();

		if (teleportOut == false)
			return;

		if (_teleportCountdown > 0)
		{
			_teleportCountdown -= Time.deltaTime;
			// Fires once, because the countdown is now at or below zero and the outer check stops
			// further teleports until the next entry.
			if (_teleportCountdown <= 0)
			{
				if (teleportSound != PoolNames.MasterAudioSound.None)
				{
					TalneRex.Audio.TriggerableAudio triggerableAudio = Player.Local.gameObject.AddComponent<TalneRex.Audio.TriggerableAudio>();
					triggerableAudio.playSoundName = teleportSound;
					triggerableAudio.Play();
				}

				Transform playerTransform = Player.Local.transform;
				playerTransform.position = _enterPosition;
				playerTransform.rotation = _enterRotation;
			}
		}
	}
}
