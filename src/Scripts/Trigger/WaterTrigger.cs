/*
 * Turns a box collider into a water volume for the local player and other characters.
 * OnTriggerEnter and OnTriggerExit keep the player's InWater flag, the swim prompt and the
 * player's force and speed lists in step with who is inside. The characters whose forces were
 * added are tracked in _characters so exit and OnDestroy can take them off again. While the player
 * is inside, PassiveOnPostUpdate pushes them along currentDirection, or kills them once _drown is
 * set, and Update spawns ripples. PlaySplash picks one of three splash sizes, and FixedUpdate
 * floats each Floater in _floaters on the surface plus the Waves offset.
 */
using System.Collections.Generic;
using TalneRex;
using TalneRex.UI;
using UnityEngine;
using UnityEngine.Animations;

/// <summary>
/// Start fetches the required BoxCollider and makes it a trigger, so the volume never blocks
/// movement.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class WaterTrigger : MonoBehaviour
{
    [Tooltip("The maximum amount of cold increase per second")]
    public float coldMaxIncreaseBySecond;
    [Tooltip("How deep the player has to be in meters to start having a cold effect")]
    public float minColdDepth;
    [Tooltip("How deep the player has to be in meters to have a maximum cold effect")]
    public float maxColdDepth;
    [Tooltip("How deep the player has to be in meters to start fading in the deepsnow walk")]
    public float minSlowDepth;
    [Tooltip("How deep the player has to be in meters to move with a full deepsnow walk, before this depth the speed of the player will linearly slow down")]
    public float maxSlowDepth;
    [Tooltip("How deep the player has to be for them to be killed automatically in meters")]
    public float waterSwimDepth;
    [Tooltip("Height offset for all effect on water like ripple and splash. So it doesn't cause z fighting.")]
    public float effectOffset;
    [Tooltip("When the character is in the water this ripple effect will spawn constantly at their location.")]
    public PoolNames.PoolManagerObj waterRipple;
    [Tooltip("How long to wait inbetween each spawn of the ripple effect.")]
    public float rippleUpdateTime;
    [Tooltip("X = X world direction, Y = Z world direction")]
    public Vector2 currentDirection;
    public float waveSize;
    public float waveFrequency;
    public float playerDelayNoControlSlideOnExit;
    public float playerInWaterSlopeLimit;
    public float playerInWaterStepOffset;
    
    public PoolNames.MasterAudioSound landWaterHard;
    public PoolNames.MasterAudioSound landWaterMed;
    public PoolNames.MasterAudioSound landWaterLight;
    public PoolNames.PoolManagerObj waterImpactSplashSmallFX;
    public PoolNames.PoolManagerObj waterImpactSplashMedFX;
    public PoolNames.PoolManagerObj waterImpactSplashBigFX;
    
    /// <summary>
    /// These thresholds are static, so changing one changes every water trigger; PlaySplash tests
    /// mass against the two mass values and downward speed against the two magnitude values.
    /// </summary>
    public static float MinMassForLargeSplash = 200f;
    public static float MinMassForMediumSplash = 90f;
    public static float MinMagnitudeForLargeSplash = 15f;
    public static float MinMagnitudeForMediumSplash = 3.0f;

    /// <summary>
    /// Countdown to the next timed ripple, shared by the player and every tracked character in
    /// TryPlayRippleEffect.
    /// </summary>
    public float _curRippleUpdateTime;

    public Player _triggeredPlayer;
    public List<Character> _characters;
    public BoxCollider _collider;
    /// <summary>
    /// Surface height sampled when the player entered. Zero means no player is inside, which is
    /// what Update tests before making ripples, and it is the fallback height when no WaterManager
    /// exists.
    /// </summary>
    public float _waterSurfaceHeight;
    public float _playerInWaterColdResist;
    public List<Floater> _floaters;

    public bool _drown;

    public Vector3 _lastPosition;

    public List<Transform> _stickToSurfaceFX;
    
    public void Start()
    {
        _collider = GetComponent<BoxCollider>();
        _collider.isTrigger = true;
    }

    public void OnDestroy()
    {
        // Undoes the enter work: each tracked character's water force and speed multiplier are
        // taken off the player, and the local controller gets the configured slope limit and step
        // offset.
        if (_triggeredPlayer && _characters != null)
        {
            foreach (Character i in _characters)
            {
                _triggeredPlayer.ForcesAccumulate.Remove(i.ForceAccumulateWater);
                _triggeredPlayer.CharacterForcesSpeedMultipliers.Remove(i.ForceSpeedWater);
            }

            Player.Local.characterController.slopeLimit = playerInWaterSlopeLimit;
            Player.Local.characterController.stepOffset = playerInWaterStepOffset;
        }

        ActionPromptHUD actionPromptHud;
        if (UIManager.Instance.TryGetWindow("ActionPromptHUD", out actionPromptHud))
        {
            actionPromptHud.Swim.Active = false;
        }
    }

    /// <summary>
    /// Runs after the passive system's update while a player is inside: a drowning player who is
    /// grounded and not in a slant fall gets zero health, otherwise the current pushes them.
    /// </summary>
    public void PassiveOnPostUpdate(PassiveSystem inPassiveSystem)
    {
        if (_triggeredPlayer == null)
            return;
        if (_triggeredPlayer == null)
            return;

        if (_drown && _triggeredPlayer.isGrounded && _triggeredPlayer.state.current != PlayerStateType.SlantFall)
            _triggeredPlayer.stats.Health = 0;
        else if (WaterManager.Instance != null)
        {
            if (currentDirection != null)
            {
                const float speedLimiter = 50f;
                // The push this frame scales with groundHeightFromPos at the player: a value of
                // 0.2 with a deltaTime of 0.02 gives 0.2 * 50 * 0.02 = 0.2.
                float speedMultiplier = (WaterManager.Instance.groundHeightFromPos(_triggeredPlayer.transform.position) *
                                         speedLimiter) * Time.deltaTime;

                // Grounded players get three quarters of the push, so with currentDirection (1, 0)
                // the example above becomes (0.15, 0, 0), with no vertical part.
                float extraSpeedDamping = _triggeredPlayer.isGrounded
                    ? 0.75f
                    : 1.0f;
                Vector3 speedPush = new Vector3(
                    currentDirection.x * speedMultiplier,
                    0f,
                    currentDirection.y * speedMultiplier) * extraSpeedDamping;

                _triggeredPlayer.rigidbodyExpanded.DoMove(speedPush, null);
            }
        }
    }
    
    public void OnTriggerEnter(Collider col)
    {
        if (col.transform == transform)
            return;
        
        // The player is recognised by either the player instance's transform or the local
        // character controller's transform, whichever collider fired.
        if (Player.Instance.transform == col.transform || Player.Local.characterController.transform == col.transform)
        {
            // Seeding _lastPosition makes distance-based ripples measure from the entry point.
            _lastPosition = Player.Local.transform.position;

            _triggeredPlayer = Player.Local;
            if (_triggeredPlayer == null)
                return;

            if (WaterManager.Instance != null)
            {
                // Caching a surface height is what lets Update start ripples; without a
                // WaterManager it stays at the zero left by the last exit.
                _waterSurfaceHeight = WaterManager.Instance.surfaceHeightAtPosition(_triggeredPlayer.transform.position);
            }

            if (_triggeredPlayer != null)
            {
                // Followers join the player's water forces; one whose ForceAccumulateWater is
                // already listed is skipped, so entering again never adds its force twice.
                foreach (Character c in _triggeredPlayer.Followers)
                {
                    if (_triggeredPlayer.ForcesAccumulate.Contains(c.ForceAccumulateWater))
                        continue;
                        
                    _triggeredPlayer.ForcesAccumulate.Add(c.ForceAccumulateWater);
                    _triggeredPlayer.CharacterForcesSpeedMultipliers.Add(c.ForceSpeedWater);
                    
                    _characters.Add(c);
                }
            }

            _triggeredPlayer.InWater = true;
            
            ActionPromptHUD actionPromptHud;
            if (UIManager.Instance.TryGetWindow("ActionPromptHUD", out actionPromptHud))
            {
                actionPromptHud.Swim.Active = true;
            }

            if (GameMaster.self != null)
                EventManager.Instance.PostEvent("Player/Enter_water", EventAction.PlaySound,null,Player.Local.gameObject);
        }
        else
        {
            Character character;
            if (ReferenceEquals(col, null))
                return;
            // Any other collider counts only if it carries a Character component; anything else
            // returns with no effect.
            character = col.GetComponent<Character>();
            if (ReferenceEquals(character, null))
                return;
            if (_characters == null)
            {
                _characters = new List<Character>();
            }
            // Characters are registered only when a local player exists, since their forces are
            // stored on that player, who becomes _triggeredPlayer if none was set yet.
            if (Player.Local != null)
            {
                if (_triggeredPlayer == null)
                {
                    _triggeredPlayer = Player.Local;
                    if (_triggeredPlayer == null)
                        return;
                }

                if (_characters.Contains(character) == false)
                {
                    _triggeredPlayer.ForcesAccumulate.Add(character.ForceAccumulateWater);
                    _triggeredPlayer.CharacterForcesSpeedMultipliers.Add(character.ForceSpeedWater);
                    _characters.Add(character);
                }
            }
        }
    }
    
    /// <summary>
    /// Splashes at the water surface under position, choosing the largest tier whose mass or
    /// downward-speed threshold is met; a null downwardVelocity makes each velocity comparison
    /// false, so mass alone decides. Mass 100 with speed 2 gives a medium splash, mass 50 with
    /// speed 20 a large one.
    /// </summary>
    public void PlaySplash(Vector3 position, float mass, float? downwardVelocity)
    {
        float surface = WaterManager.Instance != null ? WaterManager.Instance.surfaceHeightAtPosition(position) : _waterSurfaceHeight;
        position = new Vector3(position.x, surface + effectOffset, position.z);
            
        if (mass >= MinMassForLargeSplash || downwardVelocity >= MinMagnitudeForLargeSplash)
        {
            if (waterImpactSplashBigFX != PoolNames.PoolManagerObj.none)
                waterImpactSplashBigFX.Spawn(position);

            // Landing sounds play at the local player's transform rather than the splash position,
            // and not at all once the player is dead; if the tier's own sound is none, the next
            // lighter sound that is set plays instead.
            if (Player.Local.state.current != PlayerStateType.Dead)
            {
                if (landWaterHard != PoolNames.MasterAudioSound.none)
                    DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform(landWaterHard, Player.Local.transform);
                else if (landWaterMed != PoolNames.MasterAudioSound.none)
                    DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform(landWaterMed, Player.Local.transform);
                else if (landWaterLight != PoolNames.MasterAudioSound.none)
                    DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform(landWaterLight, Player.Local.transform);
                
            }
        }
        else if (mass >= MinMassForMediumSplash || downwardVelocity >= MinMagnitudeForMediumSplash)
        {
            if (waterImpactSplashMedFX != PoolNames.PoolManagerObj.none)
                waterImpactSplashMedFX.Spawn(position);
                
            if (Player.Local.state.current != PlayerStateType.Dead)
            {
                if (landWaterMed != PoolNames.MasterAudioSound.none)
                    DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform(landWaterMed, Player.Local.transform);
                else if (landWaterLight != PoolNames.MasterAudioSound.none)
                    DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform(landWaterLight, Player.Local.transform);
            }
        }
        else
        {
            if (waterImpactSplashSmallFX != PoolNames.PoolManagerObj.none)
                waterImpactSplashSmallFX.Spawn(position);
            
            if (Player.Local.state.current != PlayerStateType.Dead)
            {
                if (landWaterLight != PoolNames.MasterAudioSound.none)
                    DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform(landWaterLight,
                        Player.Local.transform);
            }
        }
    }

    public void Update()
    {
        if (_waterSurfaceHeight != 0)
        {
            TryPlayRippleEffect();
        }
    }

    /// <summary>
    /// Spawns ripples in one of two modes: with a positive rippleUpdateTime they come on a timer,
    /// otherwise whenever the body has moved more than about 0.22 m (squared distance 0.05) since
    /// the last ripple.
    /// </summary>
    public void TryPlayRippleEffect()
    {
        if (waterRipple == PoolNames.PoolManagerObj.none)
            return;
                
        if (rippleUpdateTime > 0)
        {
            _curRippleUpdateTime -= Time.deltaTime;
            if (_curRippleUpdateTime <= 0)
            {
                RippleEffect(_triggeredPlayer.transform.position);
                // The next wait is rippleUpdateTime plus up to 1.5 s of random jitter, so with 0.5
                // it falls between 0.5 and 2 seconds.
                _curRippleUpdateTime = rippleUpdateTime + Random.Range(0,1.5f);
            }
        }
        else if ((_triggeredPlayer.transform.position - _lastPosition).sqrMagnitude > 0.05f)
        {
            _lastPosition = _triggeredPlayer.transform.position;
            RippleEffect(_triggeredPlayer.transform.position);
        }
                        
        // Characters share the player's countdown and _lastPosition, and are considered only while
        // that countdown is at or below zero and their squared speed is above 2.
        foreach (var c in _characters)
        {
            if (_curRippleUpdateTime <= 0)
                if (c.Velocity.sqrMagnitude > 2f)
                {
                    if (rippleUpdateTime > 0)
                    {
                        _curRippleUpdateTime -= Time.deltaTime;
                        if (_curRippleUpdateTime <= 0)
                        {
                            RippleEffect(c.transform.position);
                            _curRippleUpdateTime = rippleUpdateTime + Random.Range(0,1.5f);
                        }
                    }
                    else if ((c.transform.position - _lastPosition).sqrMagnitude > 0.05f)
                    {
                        _lastPosition = c.transform.position;
                        RippleEffect(c.transform.position);
                    }
                }
        }
    }

    /// <summary>
    /// Creates the list on first use; the same transform can be added more than once.
    /// </summary>
    public void AddToStickToSurfaceParticles(Transform inTransform)
    {
        if (_stickToSurfaceFX == null)
            _stickToSurfaceFX = new List<Transform>();
        _stickToSurfaceFX.Add(inTransform);
    }
    
    /// <summary>
    /// Places a ripple at the position's X and Z on the surface, sampled from WaterManager or else
    /// taken from the height cached on entry; nothing spawns when no ripple effect is set.
    /// </summary>
    public void RippleEffect(Vector3 position)
    {
        float surface = WaterManager.Instance != null ? WaterManager.Instance.surfaceHeightAtPosition(position) : _waterSurfaceHeight;
        position = new Vector3(position.x, surface + effectOffset, position.z);
        if (waterRipple != PoolNames.PoolManagerObj.none)
            waterRipple.Spawn(position);
    }

    public void OnTriggerExit(Collider col)
    {
        if (Player.Instance.transform == col.transform || Player.Local.characterController.transform == col.transform)
        {
            Player triggeredPlayer = Player.Local;
            if (triggeredPlayer == null)
                return;
            
            // Only followers whose water force is still on the player are removed.
            foreach (Character c in _triggeredPlayer.Followers)
            {
                if (triggeredPlayer.ForcesAccumulate.Contains(c.ForceAccumulateWater) == false)
                    continue;
                        
                triggeredPlayer.ForcesAccumulate.Remove(c.ForceAccumulateWater);
                triggeredPlayer.CharacterForcesSpeedMultipliers.Remove(c.ForceSpeedWater);
                    
                _characters.Remove(c);
            }
                
            

            triggeredPlayer.InWater = false;
            // Clearing the cached height stops Update from making more ripples.
            _waterSurfaceHeight = 0f;
            NoControlSlide nsc = triggeredPlayer.GetComponent<NoControlSlide>();
            if (nsc != null)
            {
                // With a NoControlSlide on the player, WaterManager's noControlWaterExit event
                // gets the time the slide delay ends, playerDelayNoControlSlideOnExit seconds from
                // now.
                WaterManager.Instance?.noControlWaterExit.Invoke(Time.time + playerDelayNoControlSlideOnExit,nsc,this);
            }

            ActionPromptHUD actionPromptHud;
            if (UIManager.Instance.TryGetWindow("ActionPromptHUD", out actionPromptHud))
            {
                actionPromptHud.Swim.Active = false;
            }

            if (GameMaster.self != null)
                EventManager.Instance.PostEvent("Player/Exit_water", EventAction.PlaySound, null, Player.Instance.gameObject);
        }
        else
        {
            Character character;
            if (ReferenceEquals(col, null))
                return;
            character = col.GetComponent<Character>();
            if (ReferenceEquals(character, null))
                return;
            if (_characters == null)
            {
                _characters = new List<Character>();
            }
            if (_triggeredPlayer == null)
                return;
            if (_characters.Contains(character))
            {

                _triggeredPlayer.ForcesAccumulate.Remove(character.ForceAccumulateWater);
                            
                _triggeredPlayer.CharacterForcesSpeedMultipliers.Remove(character.ForceSpeedWater);
                _characters.Remove(character);
            }
        }
        
    }
    
    /// <summary>
    /// Wave offset from three phase-shifted sine and cosine terms of time; each term stays within
    /// -1 to 1, so the result never exceeds three times waveSize either way, and it is zero without
    /// a WaterManager.
    /// </summary>
    public float Waves()
    {
        if (WaterManager.Instance == null)
            return 0;

        return (
            Mathf.Sin(Time.time * waveFrequency ) +
            Mathf.Cos(Time.time * waveFrequency + 2) +
            Mathf.Sin(Time.time * waveFrequency + 3)
        ) * waveSize;
    }
    
    /// <summary>
    /// Buoyancy runs only with a WaterManager, a floater list and a positive
    /// playerInWaterSlopeLimit.
    /// </summary>
    public void FixedUpdate()
    {
        if (WaterManager.Instance == null || _floaters == null || playerInWaterSlopeLimit <= 0)
            return;

        foreach (Floater floater in _floaters)
        {
            float waterHeight = WaterManager.Instance.surfaceHeightAtPosition(floater.transform.position) + Waves() + effectOffset;
            if (floater.transform.position.y < waterHeight)
            {
                // Submerged depth over floater.depth scales both forces: a floater 0.5 below the
                // wave-adjusted surface with depth 1 gets an upward force of half of gravity times
                // relativeMass.
                float forceFactor = (waterHeight - floater.transform.position.y) / floater.depth;
                floater.rb.AddForce(-Physics.gravity * floater.relativeMass * forceFactor);
                // The second force is a velocity change against the current velocity, scaled by
                // waterDrag, relativeMass and the same factor, so deeper floaters are slowed
                // harder.
                floater.rb.AddForce(
                    -floater.rb.velocity * floater.waterDrag * floater.relativeMass * forceFactor,
                    ForceMode.VelocityChange);   
            }
        }
    }
}
