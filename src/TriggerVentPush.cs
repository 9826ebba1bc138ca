/*
 * Runs a vent that pushes the player along its capsule's up axis. OnEnable rolls the random start
 * delay, on and off phase lengths and total lifetime, and Update advances those timers each frame.
 * With a WeatherManager, sound and particles pause outside daytime; when the lifetime ends, the
 * vent runs its spawner and is destroyed. While the player is inside and the vent is neither
 * paused nor in its off phase, Update pushes them, and hold mode also caps their air movement,
 * restoring the cached limit whenever the push stops.
 */
using DarkTonic.MasterAudio;
using TalneRex.Data;
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(CapsuleCollider))]
public class TriggerVentPush : TriggerOnlyByPlayer
{
    [Tooltip("The vent will take this amount of time to start, random between the two numbers, there is no infinite with this.")]
    public Vector2 ventInitialStartDelay;
    [Tooltip("How long the vent stays enabled for. Will randomize between min and max, make min and max the same for no randomization. If set to -1 for both the vent be constant until ventTotalLifeTime is up.")]
    public Vector2 ventEnabledTime;
    [Tooltip("How long the vent stays disabled for. Will randomize between min and max, make min and max the same for no randomization. If set to -1 for both the vent be constant off until ventTotalLifeTime is up")]
    public Vector2 ventDisabledTime;
    [Tooltip("The total lifetime of the vent, after this it will be destroyed and the spawnOnVentLifeDone Spawner will be called.")]
    public Vector2 ventTotalLifeTime;
    [InspectorButton("Refresh Times", "OnEnable"), Tooltip("When the life of the vent is done this spawner is called.")]
    public SRSpawner spawnOnVentLifeDone;
    
    [Tooltip("0 = don't hold player in vent, 1 = hold till the top."), Range(0,1)]
    public float holdPlayerInVentDistance;
    [Tooltip("How much can the player move while the vent is pushing them up and under the held distance."),Range(0,1)]
    public float inAirMoveSpeedWhileHeldMultiplier;
    [Tooltip("Removes the force of gravity while held, useful for sideways facing vents. This will apply force to the player directly oppisite to that of gravity. If in a vertical vent it will only have the effect of applying extra force.")]
    public bool removeGravityWhileHeld;

    public float forceWithNoSail = 50f;
    public float forceWithSail = 75;
    public ParticleSystem ventParticle;
    public bool autoScaleVentParticleWithCapsuleSize;
    public float minCapsuleRadius;
    public float maxCapsuleRadius;
    public float rateOverTimeParticleMin;
    public float rateOverTimeParticleMax;
    public PoolNames.MasterAudioSound windLoop;

    /// <summary>
    /// Wind loop handle started in OnEnable; the phase logic pauses, resumes, fades and sets the
    /// volume of its acting variation.
    /// </summary>
    public PlaySoundResult _windLoopResult;

    public bool _inTrigger;
    public float _ventEnabledTime;
    public float _ventEnabledCurTime;
    public float _ventDisabledTime;
    public float _ventDisabledCurTime;
    public float _ventInitialStartDelayTime;
    public float _ventInitialStartDelayCurTime;
    public float _ventTotalLifeTime;
    public float _ventTotalLifeCurTime;
    public WeatherManager _weatherManager;
    public bool _isPaused;
    /// <summary>
    /// Movement limit cached before hold mode lowers it; zero means nothing is cached.
    /// </summary>
    public float _cacheInAirMoveSpeed;
    public CapsuleCollider _cacheCapsuleCollider;

    public void OnEnable()
    {

        if (ventParticle != null)
            UpdateParticleDuration();
        
        // The loop is started once and reused, so enabling again only restarts the existing
        // variation.
        if (windLoop != PoolNames.MasterAudioSound.none )
            if(_windLoopResult == null )
                _windLoopResult = windLoop.Play(transform);

        if (_windLoopResult != null)
            _windLoopResult.ActingVariation.Play();

        _ventInitialStartDelayCurTime = UnityEngine.Random.Range(ventInitialStartDelay.x, ventInitialStartDelay.y);

        _ventEnabledCurTime = 0;
        _ventDisabledCurTime = 0;

        // Timers are rolled again on every enable; a min equal to max gives a fixed length.
        _ventEnabledTime = ventEnabledTime.x;
        _ventDisabledTime = ventDisabledTime.x;
        
        if (ventEnabledTime.x != ventEnabledTime.y)
            _ventEnabledTime = UnityEngine.Random.Range(ventEnabledTime.x, ventEnabledTime.y);
        
        if (ventDisabledTime.x != ventDisabledTime.y)
            _ventDisabledTime = UnityEngine.Random.Range(ventDisabledTime.x, ventDisabledTime.y);
        
        _ventTotalLifeTime = UnityEngine.Random.Range(ventTotalLifeTime.x, ventTotalLifeTime.y);
        _ventTotalLifeCurTime = 0;

        _isPaused = false;

        _weatherManager = WeatherManager.Instance;
        
        CapsuleCollider capsuleCollider;
        if (TryGetComponent(out capsuleCollider))
        {
            // Radii left at zero default to half and one and a half times the collider radius, 1
            // and 3 for a radius of 2.
            if (minCapsuleRadius.Equals(0) && maxCapsuleRadius.Equals(0))
            {
                minCapsuleRadius = capsuleCollider.radius * 0.5f;
                maxCapsuleRadius = capsuleCollider.radius * 1.5f;
            }
        }
    }

    /// <summary>
    /// Pause and play are no-ops when already in that state, so Update can call them every frame;
    /// pausing fades the loop out over one second.
    /// </summary>
    public void PauseVent()
    {
        if (_isPaused)
            return;

        _isPaused = true;
        if (_windLoopResult?.ActingVariation != null)
            _windLoopResult.ActingVariation.FadeOutNow(1);

        if (ventParticle != null)
            ventParticle.Pause();
    }

    public void PlayVent()
    {
        if (_isPaused == false)
            return;
        _isPaused = false;
        // Sound resumes only when a wind loop is configured.
        if (windLoop != PoolNames.MasterAudioSound.none && _windLoopResult?.ActingVariation!=null)
            _windLoopResult.ActingVariation.PlaySound();
        if (ventParticle != null)
            ventParticle.Play();
    }
    
    public override void OnDestroy()
    {
        if (_windLoopResult != null && _windLoopResult.ActingVariation != null)
            _windLoopResult.ActingVariation.FadeOutNow(0.15f);
    }

    public override void EnterTriggerAction()
    {
        _inTrigger = true;
        // Calling Update applies the push on the entering frame, and also advances the vent timers
        // by an extra deltaTime.
        Update();
    }

    public override void ExitTriggerAction()
    {
        _inTrigger = false;
        if (_cacheInAirMoveSpeed > 0)
            Player.Local.movementHandler.maximumMagnitude = _cacheInAirMoveSpeed;
        _cacheInAirMoveSpeed = 0;
    }

    
    public void SpawnFromSpawner()
    {
        if (spawnOnVentLifeDone != null)
        {
            spawnOnVentLifeDone.Spawn(transform.position, transform.rotation);
        }
    }
    public override void Update()
    {
        base.Update();
        {
            bool alive = false;
            
            _ventTotalLifeCurTime += Time.deltaTime;
            // At the end of its lifetime the vent pauses, runs the spawner and is destroyed;
            // Destroy takes effect after the frame, so the rest of this Update still runs with the
            // clamped timer.
            if (_ventTotalLifeCurTime >= _ventTotalLifeTime)
            {
                PauseVent();
                SpawnFromSpawner();
                Destroy(gameObject);
                
                _ventTotalLifeCurTime = _ventTotalLifeTime;
            }
            else if (_weatherManager != null)
            {
                // With a WeatherManager the vent is live only while TimeOfDay lies strictly
                // between nightEnd and nightStart; without one it always plays.
                if (_weatherManager.TimeOfDay > WeatherManager.nightEnd && _weatherManager.TimeOfDay < WeatherManager.nightStart)
                {
                    PlayVent();
                    alive = true;
                }
                else
                {
                    PauseVent();
                }
            }
            else
            {
                PlayVent();
                alive = true;
            }

            // A negative rolled on-time, from the -1 setting, skips the phase cycle, and the push
            // test below then never sees an off phase.
            if (alive && _ventEnabledTime >= 0)
            {
                if (_ventInitialStartDelayCurTime > 0)
                {
                    _ventInitialStartDelayCurTime -= Time.deltaTime;
                    if (_ventInitialStartDelayCurTime <= 0)
                    {
                        if (ventParticle != null)
                            ventParticle.emissionRate = rateOverTimeParticleMax;
                        if (_windLoopResult?.ActingVariation != null)
                            _windLoopResult.ActingVariation.MixerVolume = 0;
                    }
                    else
                    {
                        // During the start delay emission ramps with the time elapsed against the
                        // delay's maximum: with a maximum of 4 and 1 second left it is 75 % of
                        // rateOverTimeParticleMax.
                        if (ventParticle != null)
                            ventParticle.emissionRate = rateOverTimeParticleMax * (1 - (_ventInitialStartDelayCurTime / ventInitialStartDelay.y));
                    }
                }
                else
                {
                    // On phase: full emission and a mixer volume of 0.
                    if (_ventEnabledCurTime < _ventEnabledTime)
                    {
                        _ventEnabledCurTime += Time.deltaTime;
                        if (ventParticle != null)
                            ventParticle.emissionRate = rateOverTimeParticleMax;
                        if (_windLoopResult?.ActingVariation != null)
                            _windLoopResult.ActingVariation.MixerVolume = 0;
                    }
                    else
                    {
                        // Off phase: no emission and the loop at -20 until the off time has
                        // passed; then both timers restart with fresh rolls.
                        if (ventParticle != null)
                            ventParticle.emissionRate = 0;
                        if (_windLoopResult?.ActingVariation != null)
                            _windLoopResult.ActingVariation.MixerVolume = -20;
                        
                        if (_ventDisabledCurTime < _ventDisabledTime)
                        {
                            _ventDisabledCurTime += Time.deltaTime;
                            if (ventParticle != null)
                                ventParticle.emissionRate = 0;
                        }
                        else
                        {
                            _ventEnabledCurTime = 0;
                            _ventDisabledCurTime = 0;
                            _ventEnabledTime = ventEnabledTime.x;

                            if (ventEnabledTime.x != ventEnabledTime.y)
                                _ventEnabledTime = UnityEngine.Random.Range(ventEnabledTime.x, ventEnabledTime.y);
        
                            _ventDisabledTime = ventDisabledTime.x;
        
                            if (ventDisabledTime.x != ventDisabledTime.y)
                                _ventDisabledTime = UnityEngine.Random.Range(ventDisabledTime.x, ventDisabledTime.y);
        
                        }
                    }
                }
            }
        }
            
        if (_inTrigger == false )
            return;

        // No push while paused or in the off phase; a lowered movement limit is restored first.
        if (_isPaused || (_ventEnabledTime >= 0 && _ventEnabledCurTime >= _ventEnabledTime))
        {
            if (_cacheInAirMoveSpeed > 0)
                Player.Local.movementHandler.maximumMagnitude = _cacheInAirMoveSpeed;
            _cacheInAirMoveSpeed = 0;
            return;
        }

        if (_cacheCapsuleCollider == null)
        {
            _cacheCapsuleCollider = GetComponent<CapsuleCollider>();
        }
            
        Ray sc = new Ray(transform.position, transform.up);
        var curTidemark = WaterManager.Instance.curTideMark;
        // A ray from the vent's origin along its up axis is tested against the vent's own capsule,
        // limited to the ground height at the vent minus a tenth of the current tide mark.
        float distFromPos = WaterManager.Instance.groundHeightFromPos(transform.position) - (curTidemark * .1f);
        if (_cacheCapsuleCollider.Raycast(sc, out RaycastHit hit, distFromPos))
        {
            // Push falls off linearly from 1 at the vent origin to 0 one capsule height away: a
            // hit 2 m away in an 8 m capsule gives 0.75, so a push of 50 * 0.75 = 37.5.
            float capsuleFallOffValue = Mathf.Lerp(1,0,(hit.point - transform.position).magnitude / _cacheCapsuleCollider.height);

            float forceInVent = forceWithNoSail;
            
            Ray upVent = new Ray(hit.point, transform.up);

            Vector3 endOfVentPush = upVent.GetPoint(_cacheCapsuleCollider.height);
            // Without hold the push always applies; with hold it applies only while a raycast from
            // the player finds something along the push direction.
            if (holdPlayerInVentDistance <= 0)
                Player.Local.rigidbodyExpanded.DoMove(upVent.direction * (forceInVent * capsuleFallOffValue), null);
            if (holdPlayerInVentDistance > 0)
            {
                Vector3 forceDir = upVent.direction;

                float castDistance = 1000;
                
                if (removeGravityWhileHeld)
                {
                    // The direction is scaled by Lerp(1, -1, hold): 0.5 cancels it and 1 reverses
                    // it, and the cast reaches up to 1350 at full hold.
                    forceDir *= Mathf.Lerp(1,-1, holdPlayerInVentDistance);
                    castDistance *= Mathf.Lerp(1,1.35f, holdPlayerInVentDistance);
                }
                
                if (Physics.Raycast(Player.Local.transform.position, forceDir, out RaycastHit endpoint, castDistance))
                {
                    Debug.DrawLine(Player.Local.transform.position, endpoint.point, Color.magenta,Time.deltaTime * 10);
                    // The original limit is cached once, so each frame scales from it: a limit of
                    // 6 with a multiplier of 0.3 stays at 1.8 instead of shrinking every frame.
                    if (_cacheInAirMoveSpeed.Equals(0))
                        _cacheInAirMoveSpeed = Player.Local.movementHandler.maximumMagnitude;
                    Player.Local.movementHandler.maximumMagnitude = _cacheInAirMoveSpeed * inAirMoveSpeedWhileHeldMultiplier;
                    Player.Local.rigidbodyExpanded.DoMove(forceDir * (forceInVent * capsuleFallOffValue), null);

                    if (removeGravityWhileHeld)
                        Player.Local.rigidbodyExpanded.AddMasterFilteredForce(Physics.gravity * -1, Time.deltaTime * 1.5f);
                }
                else
                {
                    if (_cacheInAirMoveSpeed > 0)
                        Player.Local.movementHandler.maximumMagnitude = _cacheInAirMoveSpeed;
                    _cacheInAirMoveSpeed = 0;
                }
                
            }
        }
        else
        {
            if (_cacheInAirMoveSpeed > 0)
                Player.Local.movementHandler.maximumMagnitude = _cacheInAirMoveSpeed;

            _cacheInAirMoveSpeed = 0;
        }
    }
    
    /// <summary>
    /// The main module's duration is set to twice the longest lifetime.
    /// </summary>
    public void UpdateParticleDuration()
    {
        var main = ventParticle.main;
        main.duration = ventTotalLifeTime.y * 2f;
    }
    
    /// <summary>
    /// Whenever the vent is selected in the editor, its particle shape is rewritten to a thin cone
    /// starting half a capsule height below the vent, with radius and length of half that height.
    /// </summary>
    public void OnDrawGizmosSelected() {
        CapsuleCollider cap;
        if (ventParticle == null || TryGetComponent<CapsuleCollider>(out cap) == false)
            return;
        ParticleSystem.EmissionModule em = ventParticle.emission;
        em.enabled = true;
        ParticleSystem.ShapeModule shape = ventParticle.shape;
        shape.enabled = true;
        shape.shapeType = ParticleSystemShapeType.Cone;
        shape.texture = null;
        var position = transform.position;
        position = new Vector3(position.x,position.y-cap.height*0.5f,position.z);
        shape.position = ventParticle.transform.InverseTransformPoint(position);
        shape.rotation =new Vector3(ventParticle.gameObject.transform.eulerAngles.x +-90, transform.eulerAngles.y, 0);
        shape.randomPositionAmount = ventParticle.gameObject.transform.localScale.x;
        shape.angle = 0.1f;
        shape.radius = cap.height * 0.5f;
        shape.length = cap.height * 0.5f;
    }
}
