/*
 * Drives a MasterAudio playlist named by group: Start begins it, PlayContinuously and StopGroup
 * toggle it, and ChangeSoundGroup restarts it under a new name only while playing. A requested
 * playlist volume is stored and applied on each StartSoundGroup and every frame once the separate
 * single sound has played. Audio events are forwarded to AudioEventManager with this component as
 * sender, and OnGroupChange subscribers are called on every StartSoundGroup.
 */
using DarkTonic.MasterAudio;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PlaySoundGroupContinuous : MonoBehaviour
{
    public string group;

    public PlaySoundResult _sound;
    /// <summary>
    /// Playlist name, volume and flag of the last SetVolumeForGroup request, kept so the volume can
    /// be applied again after restarts.
    /// </summary>
    public string _setGroupVolume;
    public float _groupVolume;
    public bool _groupVolumeSet;
    public bool _isPlaying;

    // Whether the group keeps playing: set on, it starts unless already playing; set off, it stops.
    public bool PlayContinuously
    {
        get { return _isPlaying; }
        set { if (value == _isPlaying) return; if (value) StartSoundGroup(group); else StopGroup(); }
    }

    public event Action OnGroupChange
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        add
        {
            _onGroupChange += value;
            // A new subscriber is invoked at once when a group name is already set, in addition to
            // later starts.
            if (group.Length > 0)
            {
                value();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        remove
        {
            _onGroupChange -= value;
        }
    }

    Action _onGroupChange;

    public float _audioEventPercent;
    public Action _audioEventCallback;
    public AudioEventManager _audioEventManager;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
	{
		if (_audioEventManager == null)
		{
			// Falls back to the singleton only when no manager was assigned in the inspector.
			_audioEventManager = AudioEventManager.Inst;
		}

		StartSoundGroup (group);
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartSoundGroup(string group)
    {
        MasterAudio.StartPlaylist(group);

        _isPlaying = true;

        CheckForSetGroupVolume();
        if (_onGroupChange != null)
        {
            _onGroupChange();
        }
    }

    // A single sound played at this object, beside the group that plays continuously; its voice is the sound that audio events follow.
    public void PlaySound(string inSound)
    {
        _sound = MasterAudio.PlaySound3DAtTransform(inSound, transform);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ChangeSoundGroup(string group)
    {
        // The same name returns early, so neither a restart nor an OnGroupChange call happens.
        if (this.group == group)
        {
            return;
        }

        this.group = group;

        // When stopped, only the name changes; the next StartSoundGroup uses it.
        if (_isPlaying)
        {
            StartSoundGroup(group);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetVolumeForGroup(string group, float volume)
    {
        _setGroupVolume = group;
        _groupVolume = volume;
        _groupVolumeSet = true;

        CheckForSetGroupVolume();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ChangeCurrentVolume(float volume)
    {
        if (_sound == null)
        {
            return;
        }

        // Touches only the voice of the single sound from PlaySound, not the playlist.
        var actingSource = _sound.ActingVariation;
        if (actingSource == null)
        {
            return;
        }

        actingSource.VarAudio.volume = volume;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ChangeVolume(float volume)
    {
        if (_isPlaying)
        {
            // The volume is applied while the playlist is stopped; the restart calls MasterAudio
            // directly, so OnGroupChange is not raised here.
            MasterAudio.StopPlaylist();
        }

        var newGroup = group;
        SetVolumeForGroup(newGroup, volume);

        if (_isPlaying)
        {
            MasterAudio.StartPlaylist(newGroup);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StopGroup()
    {
        MasterAudio.StopPlaylist();

        _isPlaying = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckForSetGroupVolume()
    {
        if (_groupVolumeSet)
        {
            // If no controller answers to that name, the request stays stored and is retried on
            // the next start or Update.
            var playlistController = MasterAudio.GetPlaylistController(_setGroupVolume);
            if (playlistController != null)
            {
                playlistController.ChangePlaylistVolume(_groupVolume);
            }
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetAudioEvent(float percent, Action callback)
    {
        _audioEventPercent = percent;
        _audioEventCallback = callback;

        SendAudioEventToManager();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SendAudioEventToManager()
    {
        // Without a manager, the percent and callback are only stored, not sent.
        if (_audioEventManager == null)
        {
            return;
        }

        _audioEventManager.SendAudioEvent(_audioEventPercent, _audioEventCallback, this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (_sound == null)
        {
            return;
        }

        // Applies the stored volume again every frame while the single sound reports it has
        // played.
        if (_sound.SoundPlayed == true)
        {
            CheckForSetGroupVolume();
        }
    }
}
