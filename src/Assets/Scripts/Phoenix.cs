/*
 * Phoenix is a boss that flies along a spline with the player riding it. Each frame it eases its
 * spline speed and vertical offset toward target values, and it feeds altitude, speed and player
 * velocity into threshold tables that swap pooled looping sounds. Awake seats the player on the
 * bird and starts four tracked sounds, which StopLoopingSounds despawns only once. SetAggro drops
 * the rider and restores their pose values, while Dead grounds and stuns the bird. While the
 * current quest sets bird music priority, Update copies that quest's pendulum angle ranges and, if
 * LateUpdate measured positive angular acceleration, sets at most one pendulum animator bool based
 * on the bird's z rotation.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using MEC;
using TalneRex;
using TalneRex.Utility;
using PathologicalGames;
using PoolNames;
using UnityEngine;

/// <summary>
/// This script handles the Phoenix boss.
/// Updates the internal state of the pendulum bools on the Phoenix animator.
/// Manages the spline movement and playing of all based on thresholds the sounds for the Phoenix.
/// </summary>
public class Phoenix : Boss
{
    /// <summary>
    /// The chest color
    /// </summary>
    public const float SackBaseColor = 0.4f;
    
    [Header( "Phoenix Class Variables" )]
    // The spline at the end that signifies the start of the tutorial
    public SplineStopPoint landPedestal;

    [Header( "Spline Tags" )]
    // The tag the spline uses for flying the player around randomly for the intro.
    public string flyOnPathTag;
    // The tag the spline uses for aggroing the player
    public string aggroPathTag;

    [Header( "Sounds" )]
    public MasterAudioSoundWithThreshold[] birdAltitudeSounds;
    public MasterAudioSoundWithThreshold[] birdMaterialSounds;
    public MasterAudioSoundWithThreshold[] birdSpeedSounds;
    public MasterAudioSoundWithThreshold[] birdWindSounds;

    [Header( "Angle Based Pendulum" )]
    // The animator keyword for the left pendulum moving bool.
    public string bvBoolLeftSideBodyPendulum;
    /// <summary>
    /// These ranges, together with the bool names, are overwritten from the current quest's bird
    /// settings every frame that the quest sets bird music priority.
    /// </summary>
    [MinMaxRange(0, 360)]
    public MinMaxRange leftSideBodyPendulumZRotation;
    // The animator keyword for the right pendulum moving bool.
    public string bvBoolRightSideBodyPendulum;
    [MinMaxRange(0, 360)]
    public MinMaxRange rightSideBodyPendulumZRotation;
    // The animator keyword for the lower pendulum moving bool.
    public string bvBoolLowerBodyPendulum;
    [MinMaxRange(0, 360)]
    public MinMaxRange lowerBodyPendulumZRotation;

    // NEW STUFF
    // Sound References
    public PlaySoundResult _altitudeSound;
    public PlaySoundResult _materialsSound;
    public PlaySoundResult _speedSound;
    public PlaySoundResult _windSound;
    
    /// <summary>
    /// The current entry in each threshold table, passed by ref to ThresholdBasedSounds so a sound
    /// is only respawned when its entry changes.
    /// </summary>
    public int _altitudeIndex;
    public int _materialIndex;
    public int _speedIndex;
    public int _windIndex;

    // OLD STUFF

    // bird controller (Player in Bird State For when the player is on the Phoenix) 
    [Header( "Spline Speed Settings" )]
    [Tooltip("The speed the bird moves while the player is on")]
    public float flyOnSpeed;

    /// <summary>
    /// Becomes the starting downward value when SetAggro switches the bird to its normal speeds.
    /// </summary>
    [Tooltip("The max downward speed the bird moves while the player is on")]
    public float flyOnDownwardSpeed;

    /// <summary>
    /// Counted down in Update only while the player is not in bird mode. When it crosses zero, the
    /// targets switch to speed and downwardSpeed.
    /// </summary>
    [Tooltip("How long it takes for the speed to reset to full after the player comes off.")]
    public float flyOnSpeedResetTime;
    // Reference
    public float _flyOnSpeedResetTimer;

    /// <summary>
    /// Passed as the rate to LerpWithClampAndEpsilon for both the spline speed and its z offset.
    /// </summary>
    [Tooltip("How long it takes to blend from the old speed to the new speed")]
    public float speedChangeSpeed;

    // normal bird behavior

    [Tooltip("The speed the bird moves normally")]
    public float speed;       // speed at which the bird moves

    [Tooltip("The speed the bird moves downward normally")]
    public float downwardSpeed;       // speed at which the bird moves

    // Variables
    public bool _loopingSoundsStopped;
    
    public WeatherManager _weatherManager;
    public Player _player;
    public SplineFollower _splineFollower;
    
    public bool _inAir;

    /// <summary>
    /// Written back to the player's crouch height in SetAggro.
    /// </summary>
    [Tooltip("The player's crouch height and strafe lean put back when the bird turns to attack")]
    public float _storedHeightOnTimeline;
    public float _storedStrafeTimelineOnAttack;
    [Tooltip("The storm's bird sounds, stopped when the bird is downed")]
    public MasterAudioSound nm_foreverstorm_global_birds = MasterAudioSound.placeHolder;
    [Tooltip("The boss music; while it plays the weather chases the player")]
    public BossMusicController gBossMusicController = new BossMusicController();
    /// <summary>
    /// Counted down in Update while the player and their inventory exist. Crossing zero unsticks
    /// the player and drops the weapons once, because the countdown stops below zero.
    /// </summary>
    [Tooltip("Seconds left before the player stuck on the bird is let go")]
    public float bufferDetach;

    // The spline speeds eased towards, and where they eased from.
    public float _targetSpeed;
    /// <summary>
    /// The eased values target _targetSpeed and _downwardSpeed. _downwardSpeed is applied to the
    /// spline's z offset rather than to its speed.
    /// </summary>
    public float _fromSpeed;
    public float _downwardSpeed;
    public float _fromDownwardSpeed;

    // How fast the bird's turning speeds up (degrees per second, per second), from its rotation each frame.
    public float angularAcceleration;
    public float _angularSpeed;
    public Quaternion _lastRotation = Quaternion.identity;

    public override void Awake()
    {
        base.Awake();
        
        // Using the player on the phoenix is wrestling between being a boss or not, I think !UseAsBoss logically allows for less confusion on naming
        SetPlayerOn(Player.Instance);

        // Each tracked sound follows this transform and is later released through PoolBoss.Despawn
        // in StopLoopingSounds.
        _altitudeSound    = SleepModulePoolManager.Get( "BirdAltitudeSounds" ).TrackedPlaySound( PoolName.BirdAltitudeSounds, transform, 1, true, true, true );
        _materialsSound   = SleepModulePoolManager.Get( "BirdMaterialSounds" ).TrackedPlaySound( PoolName.BirdMaterialSounds, transform, 1, true, true, true );
        _speedSound       = SleepModulePoolManager.Get( "BirdSpeedSounds" ).TrackedPlaySound( PoolName.BirdSpeedSounds, transform, 1, true, true, true );
        _windSound        = SleepModulePoolManager.Get( "BirdWindSounds" ).TrackedPlaySound( PoolName.BirdWindSounds, transform, 1, true, true, true );
        
        // Set up references
                    _weatherManager = FindObjectOfType<WeatherManager>(); // Super expensive, do not do a find for every single phoenix.
        _splineFollower = GetComponent<SplineFollower>();
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public void StopLoopingSounds()
    {
        // The flag makes repeated calls from OnDisable and from the quest-priority branch of
        // Update despawn the four Awake sounds only once.
        if( _loopingSoundsStopped == false )
        {
            PoolBoss.Despawn( _altitudeSound.transform );
            PoolBoss.Despawn( _materialsSound.transform );
            PoolBoss.Despawn( _speedSound.transform );
            
            PoolBoss.Despawn( _windSound.transform );
            _loopingSoundsStopped = true;
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        
        StopLoopingSounds();
    }

    public bool InAir
    {
        get { return _inAir; }
        set
        {
            _inAir = value;
        }
    }

    public override void SetAggro(Vector3 inSource)
    {
        // Switching the follower's tag to the aggro tag and clearing the player's parent drops the
        // rider off the bird.
        _splineFollower.tag = aggroPathTag;
        _player.transform.SetParentAllScale( null );
        _player.BirdMode = false;

        // hopefully solve scale porblemmatic
        _player.transform.localRotation = Quaternion.Euler( 0, 0, 0 );
            _player.display.crouchHeight                   = _storedHeightOnTimeline;
        _player.movementJuice.forwardLeanOffset        = 0;
        _player.movementJuice.forwardStrafeLeanOverall = _storedStrafeTimelineOnAttack;
        data.DropWeapons();
        RemovePlayerStuckOnHead();

        // Sets the eased targets to the normal flight values, starting the blend from the ride
        // values.
        _targetSpeed = speed;
        _fromSpeed   = flyOnSpeed;
        _downwardSpeed = downwardSpeed;
        _fromDownwardSpeed = flyOnDownwardSpeed;

        _player.playerMovementStats.ApplyDifficulties(_player.hub.stats.GetStatFloat("defensiveModifier"), _player.hub.stats.GetStatFloat("offensiveModifier"));

        // Normal Attack Logic
        base.SetAggro( inSource );
    }

    /// <summary>
    /// Update recomputes damageGiven every frame, so the 50 or 75 set here only lasts until the
    /// next Update.
    /// </summary>
    public override void SetPlayerOn(Player inPlayer)
    {
        base.SetPlayerOn( inPlayer );

        // Prevent death for child dying while host is dead.
        if ( inPlayer == null )
        {
            data.damageGiven = 50;
        }
        else
        {
            data.damageGiven = 75;
        }
    }

    // PLAYER IS ON BIRD MODE
    public void Dead()
    {
        nm_foreverstorm_global_birds.Stop();
        
        _player.playerMovementStats.ApplyDifficulties(_player.hub.stats.GetStatFloat("defensiveModifier"), _player.hub.stats.GetStatFloat("offensiveModifier"));
        // The player's foot collision and the equipped item's collider are both switched off here.
        _player.motor.feet.enabled           = false;          // collision must be turned off on the player
        _player.inventory.equipped.collide.SetActive( false );
        _player.InvisiblePoseOff             = true;
        _player.IKControlPosition            = false;
        _player.display.forceUnarmedForMelee = false;
        _player.display.usePopWeapon         = false;
        _player.display.isPopulatingGear     = false;
        _player.BirdMode                     = false;
        _player.invisible                    = false;

        // EXIT FLY STATE
        _animator.SetBool( "BirdFly", false );
        _animator.SetBool( "InFlight", false );

        // STOP SPLINE
        _splineFollower.enabled = false;

        // KNOCK ME OUT
        _animator.SetTrigger( "StunBird" );
        _player.introAnim.SetState(3); // do the timeline
    }

    public override void Update()
    {
        // Chase weather state

        // Call base logic
        base.Update();
        
        // Force phoenix speed to stay
        if( _splineFollower.speed != 500 )
        {
            _splineFollower.speed = 500;
        }

        // DEBUG SECTION OF SETTING PHOENIX SPEED
        if (_player != null && _player.playerInput.GetAction("Throw Debug").IsPressed)
        {
            Debug.Log("Changed Bird Speed");
            _splineFollower.speed = 1000;
        }

        // DEBUG SECTION OF SETTING PHOENIX SPEED
        if (_player != null && _player.playerInput.GetAction("Throw Debug").IsReleased)
        {
            Debug.Log("Changed Bird Speed");
            _splineFollower.speed = 100;
        }

        // PLAYER CONTROL
        if( _player != null && _player.BirdMode )
        {
            // basic flying control
            _targetSpeed = 0;
        }
        else
        {
            if( _flyOnSpeedResetTimer > 0 )
            {
                _flyOnSpeedResetTimer -= Time.deltaTime;

                if( _flyOnSpeedResetTimer <= 0 )
                {
                    _targetSpeed = speed;
                    _downwardSpeed = downwardSpeed;
                }
            }
        }

        // SPEED PROGRESSION


        _splineFollower.speed = _splineFollower.speed.LerpWithClampAndEpsilon( _targetSpeed, speedChangeSpeed, Time.deltaTime );
        _splineFollower.offset.z = _splineFollower.offset.z.LerpWithClampAndEpsilon( _downwardSpeed, speedChangeSpeed, Time.deltaTime );

        // The z offset is negated so that going down reads as increasing altitude in the threshold
        // table.
        ThresholdBasedSounds( _splineFollower.offset.z*-1, birdAltitudeSounds, ref _altitudeIndex, ref _altitudeSound );
        ThresholdBasedSounds(_splineFollower.speed, birdSpeedSounds, ref _speedIndex, ref _speedSound);
        // Wind follows the player's velocity and is gated to play only while a player exists; with
        // no player it reads 0.
        ThresholdBasedSounds(_player != null ? _player.velocity.magnitude : 0f, birdWindSounds, ref _windIndex, ref _windSound, false, true);

        // PLAYER OFF
        {
            // WHEN THE PHOENIX HAS NO PRIORITY / QUESTS RUNNING
            _weatherManager.WeatherChase = _player == null || gBossMusicController.isSpawned;
        }

        // CHECK THE PRIORITIES -----
        // When Boss is not spawning and player is on
        if (_player != null && _player.questHandler != null && _player.questHandler.progress.currentQuest != null)
        {
            // Check priority tag from quest
            if( _player.questHandler.progress.currentQuest.birdMusicPriority.IsSet() == true)
            {
                // Change animator pendulum states. Depending on angle thresholds
                var qeBirdSettings = _player.questHandler.progress.currentQuest.birdMusicPriority.SRValue._QuestBirdSettings;
                // Only the exact string "Angle Based" updates the pendulum settings; any other
                // pendulum type leaves them as they were.
                if( qeBirdSettings._CurrentPendulumTypeEnum == "Angle Based" )
                {
                    bvBoolLeftSideBodyPendulum   = qeBirdSettings._AngleBasedLeftSideBodyBoolName;
                    leftSideBodyPendulumZRotation.rangeStart = qeBirdSettings._AngleBasedLeftSideBodyZRotationMin;
                    leftSideBodyPendulumZRotation.rangeEnd = qeBirdSettings._AngleBasedLeftSideBodyZRotationMax;

                    bvBoolRightSideBodyPendulum   = qeBirdSettings._AngleBasedRightSideBodyBoolName;
                    rightSideBodyPendulumZRotation.rangeStart = qeBirdSettings._AngleBasedRightSideBodyZRotationMin;
                    rightSideBodyPendulumZRotation.rangeEnd = qeBirdSettings._AngleBasedRightSideBodyZRotationMax;

                    bvBoolLowerBodyPendulum   = qeBirdSettings._AngleBasedLowerBodyBoolName;
                    lowerBodyPendulumZRotation.rangeStart = qeBirdSettings._AngleBasedLowerBodyZRotationMin;
                    lowerBodyPendulumZRotation.rangeEnd = qeBirdSettings._AngleBasedLowerBodyZRotationMax;
                    // Update Angle based, and bool based pendulum
                    if (angularAcceleration > 0)
                    {
                        // Euler z is reported in the 0 to 360 range, which matches the MinMaxRange
                        // bounds. The ranges are tested in the order left, right, lower, and the
                        // first match wins.
                        var euler = transform.localRotation.eulerAngles;
                        if( leftSideBodyPendulumZRotation.InRange(euler.z))
                        {
                            _animator.SetBool(bvBoolLeftSideBodyPendulum, true);
                            _animator.SetBool(bvBoolRightSideBodyPendulum, false);
                            _animator.SetBool(bvBoolLowerBodyPendulum, false);
                        }
                        else if( rightSideBodyPendulumZRotation.InRange(euler.z))
                        {
                            _animator.SetBool(bvBoolLeftSideBodyPendulum, false);
                            _animator.SetBool(bvBoolRightSideBodyPendulum, true);
                            _animator.SetBool(bvBoolLowerBodyPendulum, false);
                        }
                        else if ( lowerBodyPendulumZRotation.InRange(euler.z) )
                        {
                            _animator.SetBool(bvBoolLeftSideBodyPendulum, false);
                            _animator.SetBool(bvBoolRightSideBodyPendulum, false);
                            _animator.SetBool(bvBoolLowerBodyPendulum, true);
                        }
                        else
                        {
                            // A z angle outside all three ranges clears every pendulum bool.
                            _animator.SetBool(bvBoolLeftSideBodyPendulum, false);
                            _animator.SetBool(bvBoolRightSideBodyPendulum, false);
                            _animator.SetBool(bvBoolLowerBodyPendulum, false);
                        }
                    }

                }

                // Override everthing and stop it
                StopLoopingSounds();
            }
        }
        
        // Prtect player dying when player is on
        data.damageGiven = _player && !_player.IsDead ? 50 : 1000000;

        if( _player && _player.playerInventory && bufferDetach > 0 )
        {
            bufferDetach -= Time.deltaTime;
            if (bufferDetach <= 0)
            {
                _player.playerInventory.isStuck = false;
                _player.InvisiblePoseOff        = true;
                _player.IKControlPosition = false;
                data.DropWeapons();
            }
        }

    }

    public void LateUpdate()
    {
        // Skipping frames with zero or negative deltaTime avoids dividing by zero, for example
        // while the game is paused.
        if (Time.deltaTime <= 0f)
            return;
        // Quaternion.Angle returns degrees, so this is degrees per second; for example a 2° change
        // over a 0.02 s frame gives 100. Going from 50 to 100 in that frame gives an acceleration
        // of 2500.
        float angularSpeed = Quaternion.Angle(_lastRotation, transform.rotation) / Time.deltaTime;
        angularAcceleration = (angularSpeed - _angularSpeed) / Time.deltaTime;
        _angularSpeed = angularSpeed;
        _lastRotation = transform.rotation;
    }

    // The player held on the bird's head is let go.
    public void RemovePlayerStuckOnHead()
    {
        if (_player != null)
            _player.playerInventory.isStuck = false;
    }

    // The last sound whose threshold the value reaches, stepping from the current one.
    public int GetThresholdIndex(float inValue, MasterAudioSoundWithThreshold[] inSounds, int inIndex)
    {
        // Starts from the clamped current index and steps up while the next threshold is reached,
        // then steps down while the current one is not. With thresholds 0, 10 and 20, the value 15
        // gives 1 from index 0, and the value 5 gives 0 from index 2.
        int index = Mathf.Clamp(inIndex, 0, inSounds.Length - 1);
        while (index < inSounds.Length - 1 && inValue >= inSounds[index + 1].threshold)
            index++;
        while (index > 0 && inValue < inSounds[index].threshold)
            index--;
        return index;
    }

    /// <summary>
    /// Plays the table entry matching checkThreshold. The 2D mode respawns on every call; otherwise
    /// the sound is replaced only when the entry changes and the optional player or in-air gate
    /// allows it. When the entry has not changed, a gated sound is despawned if its gate no longer
    /// holds.
    /// </summary>
    public void ThresholdBasedSounds( float checkThreshold, MasterAudioSoundWithThreshold[] soundArray, ref int index,
        ref PlaySoundResult playSoundResult,
        bool onlyWhenPlayerOff = false,
        bool onlyWhenPlayerOn = false,
        bool sound2D = false,
        bool onlyWhenInAir = false )
    {
        // The pool is picked by comparing array references, so any array other than the altitude,
        // material and wind tables falls back to the speed pool.
        var pool = soundArray == birdAltitudeSounds ? PoolName.BirdAltitudeSounds : soundArray == birdMaterialSounds ? PoolName.BirdMaterialSounds : soundArray == birdWindSounds ? PoolName.BirdWindSounds : PoolName.BirdSpeedSounds;
        if( sound2D )
        {
            // The 2D branch despawns the old sound and plays a fresh one on every call, even when
            // the index has not changed.
            index = GetThresholdIndex( checkThreshold, soundArray, index );

            if( playSoundResult != null ) PoolBoss.Despawn( playSoundResult.transform );

            if( soundArray[ index ].audioLocation == MasterAudio.AudioLocation.Clip )
            {
                playSoundResult = SleepModulePoolManager.Get( pool ).TrackedPlaySoundAndForget( pool, soundArray[ index ].sound, 1, soundArray[ index ].pitch, soundArray[ index ].audioClip );
            }
            else
            {
                playSoundResult = SleepModulePoolManager.Get( pool ).TrackedPlaySoundAndForget( pool, soundArray[ index ].sound,1, soundArray[ index ].pitch );
            }

            return;
        }

        var threshold = GetThresholdIndex( checkThreshold, soundArray, index );

        // While the gate is closed, index stays at its old value, so the change is retried on
        // every later call.
        if( index != threshold )
        {
            // Special condition, force-out based on player status.
            if( onlyWhenPlayerOff )
            {
                if( _player == null )
                {
                    if( playSoundResult != null ) PoolBoss.Despawn( playSoundResult.transform );

                    index = threshold;

                    if( soundArray[ index ].audioLocation == MasterAudio.AudioLocation.Clip )
                    {
                        // Sounds gated on the player being off follow the bird's transform.
                        playSoundResult = SleepModulePoolManager.Get( pool ).TrackedPlaySoundAndForget( pool, transform, 1,
                        soundArray[ index ].pitch, soundArray[ index ].audioClip );
                    }
                    else
                    {
                        playSoundResult = SleepModulePoolManager.Get( pool ).TrackedPlaySoundAndForget( pool, transform,1,
                        soundArray[ index ].pitch, inVariation: soundArray[ index ].sound );
                    }
                }
            }
            else if( onlyWhenPlayerOn )
            {
                if( _player != null )
                {
                    if( playSoundResult != null ) PoolBoss.Despawn( playSoundResult.transform );

                    index = threshold;

                    if( soundArray[ index ].audioLocation == MasterAudio.AudioLocation.Clip )
                    {
                        // Sounds gated on the player being on follow the player's transform
                        // instead of the bird's.
                        playSoundResult = SleepModulePoolManager.Get( pool ).TrackedPlaySoundAndForget( pool, _player.transform, 1,
                        soundArray[ index ].pitch, soundArray[ index ].audioClip );
                    }
                    else
                    {
                        playSoundResult = SleepModulePoolManager.Get( pool ).TrackedPlaySoundAndForget( pool, _player.transform, 1,
                        soundArray[ index ].pitch, inVariation: soundArray[ index ].sound );
                    }
                }
            }
            else if( onlyWhenInAir )
            {
                if( InAir )
                {
                    if( playSoundResult != null ) PoolBoss.Despawn( playSoundResult.transform );

                    index = threshold;

                    if( soundArray[ index ].audioLocation == MasterAudio.AudioLocation.Clip )
                    {
                        playSoundResult = SleepModulePoolManager.Get( pool ).TrackedPlaySoundAndForget( pool, transform, 1,
                        soundArray[ index ].pitch, soundArray[ index ].audioClip, false, true, true );
                    }
                    else
                    {
                        playSoundResult = SleepModulePoolManager.Get( pool ).TrackedPlaySoundAndForget( pool, transform,1,
                        soundArray[ index ].pitch, null, false, true, true, soundArray[ index ].sound );
                    }
                }
            }
            else
            {
                if( playSoundResult != null ) PoolBoss.Despawn( playSoundResult.transform );

                index = threshold;

                if( soundArray[ index ].audioLocation == MasterAudio.AudioLocation.Clip )
                {
                    playSoundResult = SleepModulePoolManager.Get( pool ).TrackedPlaySoundAndForget( pool, transform, 1,
                    soundArray[ index ].pitch, soundArray[ index ].audioClip, false, true, true );
                }
                else
                {
                    playSoundResult = SleepModulePoolManager.Get( pool ).TrackedPlaySoundAndForget( pool, transform, 1,
                    soundArray[ index ].pitch, null, false, true, true, soundArray[ index ].sound );
                }
            }
        }
        else if( onlyWhenPlayerOff || onlyWhenPlayerOn || onlyWhenInAir )
        {
            // With the entry unchanged, the current sound is despawned as soon as its gate fails,
            // for example when the wind sound's rider leaves.
            if( playSoundResult != null && ( onlyWhenPlayerOff && _player != null || ( onlyWhenPlayerOn && _player == null ) || ( onlyWhenInAir && !InAir ) ) )
            {
                PoolBoss.Despawn( playSoundResult.transform );
            }
        }
    }
}
