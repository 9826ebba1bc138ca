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
		if ((int)GlobalData.instance.totem.value >= (int)GlobalData.Totem.Water)
			WeatherManager.Thunderous();

		PlayerStatistics ps = Character.localCharacter.GetComponent<PlayerStatistics>();
		if (ps == null)
			return;

		if (showMessageSound != PoolNames.MasterAudioSound.None)
		{
			if (SingletonManager.Get<AudioManager>().GetVolume(showMessageSound) < 0.1f)
				SingletonManager.Get<AudioManager>().SetVolume(showMessageSound, 1f);
			TalneRex.Audio.TriggerableAudio triggerableAudio = Character.localCharacter.audioScenePlayer.AddComponent<TalneRex.Audio.TriggerableAudio>();
			triggerableAudio.playSoundName = showMessageSound;
			triggerableAudio.Play();
		}

		ps.ShowMessage(text);

		if (teleportOut == false)
			return;

		_teleportCountdown = teleportTime;
		_enterPosition = LevelSerializer.PlayerController().transform.position;
		_enterRotation = LevelSerializer.PlayerController().transform.rotation;
		CharacterController characterController = LevelSerializer.PlayerController().characterController;
		_enterVelocity = characterController.velocity;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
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
			if (_teleportCountdown <= 0)
			{
				if (teleportSound != PoolNames.MasterAudioSound.None)
				{
					TalneRex.Audio.TriggerableAudio triggerableAudio = Character.localCharacter.audioScenePlayer.AddComponent<TalneRex.Audio.TriggerableAudio>();
					triggerableAudio.playSoundName = teleportSound;
					triggerableAudio.Play();
				}

				Transform playerTransform = LevelSerializer.PlayerController().transform;
				playerTransform.position = _enterPosition;
				playerTransform.rotation = _enterRotation;
			}
		}
	}
}
