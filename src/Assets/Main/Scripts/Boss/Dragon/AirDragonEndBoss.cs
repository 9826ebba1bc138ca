using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// Same threshold sound layering as AirDragon, but it never toggles colliders. Altitude is taken
/// from the player rather than from this transform.
/// </summary>
public class AirDragonEndBoss : Boss
{
    [Header("AirDragon Class Variables")]
    [Header("Sounds")]
    public PoolNames.MasterAudioSoundWithThreshold[] altitudeSounds;
    public PoolNames.MasterAudioSoundWithThreshold[] materialSounds;
    public PoolNames.MasterAudioSoundWithThreshold[] speedSounds;
    public PoolNames.MasterAudioSoundWithThreshold[] windSounds;
    public PlaySoundResult _altitudeSound;
    public PlaySoundResult _materialsSound;
    public PlaySoundResult _speedSound;
    public PlaySoundResult _windSound;
    public int _altitudeIndex;
    public int _materialIndex;
    public int _speedIndex;
    public int _windIndex;
    [Header("Spline Speed Settings")]
    [Tooltip("The speed the bird moves while the player is on")]
    public float flyOnSpeed;
    [Tooltip("The max downward speed the bird moves while the player is on")]
    public float flyOnDownwardSpeed;
    [Tooltip("How long it takes for the speed to reset to full after the player comes off.")]
    public float flyOnSpeedResetTime;
    public float _flyOnSpeedResetTimer;
    [Tooltip("How long it takes to blend from the old speed to the new speed")]
    public float speedChangeSpeed;
    [Tooltip("The speed the bird moves normally")]
    public float speed;
    [Tooltip("The speed the bird moves downward normally")]
    public float downwardSpeed;

    public WeatherManager _weatherManager;
    public Player _player;
    public SplineFollower _splineFollower;
    /// <summary>
    /// Nothing here sets this to true; it is only written through InAir and cleared in OnDisable.
    /// </summary>
    public bool _inAir;

    public override void Awake()
    {
        base.Awake();

        _splineFollower = GetComponent<SplineFollower>();
    }

    public override void OnDisable()
    {
        base.OnDisable();

        // Reset so threshold sounds stay gated until InAir is set again.
        _inAir = false;
        StopAllCoroutines();
    }

    public bool InAir
    {
        get
        {
            return _inAir;
        }
        set
        {
            _inAir = value;
        }
    }

    public override void SetAggro(Vector3 inSource)
    {
    }

    public override void SetPlayerOn(Player inPlayer)
    {
        _player = inPlayer;

        // SetPlayerOn does not enable collision here, unlike AirDragon.
        _flyOnSpeedResetTimer = 0;
    }


    public void Dead()
    {
        StartCoroutine(FxEvent("Dead", null));
    }

    public override void Update()
    {
        base.Update();

        if (IsDead) return;

        // Player.Instance is read every frame even while _player is null. The result is used only
        // when _inAir is true.
        ThresholdBasedSounds(Player.Instance.transform.position.y, altitudeSounds, ref _altitudeIndex, ref _altitudeSound, onlyWhenInAir: true);
        // Speed fraction 0..1 if speed stays within maxSpeed. A maxSpeed of zero yields infinity
        // or NaN.
        ThresholdBasedSounds(_splineFollower.speed / _splineFollower.maxSpeed, speedSounds, ref _speedIndex, ref _speedSound, onlyWhenInAir: true);
        ThresholdBasedSounds(_weatherManager.wind.windMain, windSounds, ref _windIndex, ref _windSound,sound2D: true, onlyWhenPlayerOn: true);
        if (_player)
            ThresholdBasedSounds(_player.materialIndex, materialSounds, ref _materialIndex, ref _materialsSound, onlyWhenInAir: true);
    }

    /// <summary>
    /// Each call steps index by at most one. A step up plays soundArray[index] and then increments.
    /// A step down decrements and replays soundArray[index - 1], the highest threshold still met.
    /// </summary>
    public void ThresholdBasedSounds(float checkThreshold, PoolNames.MasterAudioSoundWithThreshold[] soundArray, ref int index, ref PlaySoundResult playSoundResult, bool onlyWhenPlayerOff = false, bool onlyWhenPlayerOn = false, bool sound2D = false, bool onlyWhenInAir = false)
    {
        // Early returns keep index and the playing sound as they are.
        if (onlyWhenInAir && !_inAir) return;
        if (onlyWhenPlayerOn && _player == null) return;
        if (onlyWhenPlayerOff && _player != null) return;

        // check to see if we need to activate any sound yet based on the current player velocity
        if (index < soundArray.Length && checkThreshold >= soundArray[index].threshold)
        {
            // sound started to play, so see if the previous sound is playing if so stop it
            // and start the new sound
            StartCoroutine(FxEvent(soundArray[index].spawn.name, null));
            if (playSoundResult != null)
                playSoundResult.ActingVariation.Stop();

            //use 3dsound unless specified 2dsound
            if (!sound2D)
                playSoundResult = MasterAudio.PlaySound3DFollowTransform(soundArray[index].spawn, transform);
            else
                playSoundResult = MasterAudio.PlaySound(soundArray[index].spawn);

            // we want the volume based on the threshold so the volume fades up as we start to gain more speed
            playSoundResult.ActingVariation.VarAudioSource.volume = MasterAudio.GetGroupByName(soundArray[index].spawn.name.ToLower()).groupMasterVolume;

            index++;
        }
        // check to see if we need to activate the prev sound if player is slowing down
        else if (index > 0 && checkThreshold <= soundArray[index - 1].threshold)
        {

            // Logs on every downward step.
            Debug.LogFormat("checkThreshold: {0}", checkThreshold);

            // Decrementing before stopping gives the same result as AirDragon's order, since Stop
            // does not use index.
            index--;

            if (playSoundResult != null)
                playSoundResult.ActingVariation.Stop();
            playSoundResult = null;
            // Below the first threshold nothing plays.
            if (index == 0)
                return;

            //use 3dsound unless specified 2dsound
            if (!sound2D)
                playSoundResult = MasterAudio.PlaySound3DFollowTransform(soundArray[index - 1].spawn, transform);
            else
                playSoundResult = MasterAudio.PlaySound(soundArray[index - 1].spawn);
            // we want the volume based on the threshold so the volume fades up as we start to gain more speed
            playSoundResult.ActingVariation.VarAudioSource.volume = MasterAudio.GetGroupByName(soundArray[index - 1].spawn.name.ToLower()).groupMasterVolume;
        }
    }
}
