/*
 * Coordinates combat through a static instance. It tracks the characters currently in combat,
 * drives the skirmish music from that set, and keeps a combat energy value that rises while any
 * are registered and drains when none are. Other code registers and unregisters combat characters,
 * which raises the register events and starts or ends the music loop, and deaths reported through
 * Actor.onDeathEvent unregister them automatically. Respawn and warp-to-land events from
 * DataManager despawn every combat character and then announce that the respawn has finished,
 * while the player's health reaching zero announces that it has started. Spawn placements are
 * passed straight to DataManager.
 */
using System;
using System.Collections.Generic;
using TalneRex;
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;

public class MasterAI : MonoBehaviour
{
    public event Action onRespawnStartedEvent;

    public event Action onRespawnFinishedEvent;

    public event Action<Character> onRegisterCombatMonster;

    public event Action<Character> onUnregisterCombatMonster;

    /// <summary>
    /// Circle to keep out of: a transform's position plus a radius, added by RegisterAreaToAvoid.
    /// </summary>
    public class TransformArea
    {
        public Transform transform;

        public float radius;
    }

    [Tooltip("How far away we want to count the travel distance. The larger number means the player can circle around and don't count the travel distance.")]
    public float travelThreshold;

    [Tooltip("When all in combat monsters max health >= to this, the skirmish music will reach max volume")]
    public float fullSkirmishVolumeTotalMaxHealth = 2000.0f;

    public DataManager _dataManager;

    /// <summary>
    /// Characters currently counted as in combat. Its count decides when the skirmish loop starts
    /// (first one added) and ends (last one removed).
    /// </summary>
    public List<Character> _combatMonster;

    public List<SpawnPlacementController> _spawnPlacements;

    public bool _useInRangeCenter;
    
    public Vector3 _inRangeCenter;

    /// <summary>
    /// Rises by one per second while any combat character is registered and falls by one per second
    /// when none are. Update keeps it within 0 to 100.
    /// </summary>
    public float _combatMonsterEnergy;

    /// <summary>
    /// Seconds since energy was last at 100 with characters registered. Only those frames (and
    /// Awake) reset it to 0.
    /// </summary>
    public float _outOfCombatTime;

    public List<TransformArea> _areasToAvoid;

    public ContinuousDetectionSystemManager _cdsm = new ContinuousDetectionSystemManager();

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Available is false before this component wakes and
    /// after it is destroyed.
    /// </summary>
    public static MasterAI inst;

    public bool _weatherActive;

    public void WeatherToggle(bool inActive)
    {
        _weatherActive = inActive;
    }

    public static MasterAI Inst
    {
        get
        {
            return inst;
        }
    }
    
    public static bool Available
    {
        get
        {
            return inst != null;
        }
    }

    public bool UseInRangeCenter
    {
        get
        {
            return _useInRangeCenter;
        }
        set
        {
            _useInRangeCenter = value;        
        }
    }

    public Vector3 InRangeCenter
    {
        set
        {
            _inRangeCenter = value;
        }
    }

    public float CombatMonsterEnergy
    {
        get
        {
            return _combatMonsterEnergy;
        }
    }
    
    public float OutOfCombatTime
    {
        get
        {
            return _outOfCombatTime;
        }
    }
    
    /// <summary>
    /// True once energy has climbed to 100. Starting from 0, that takes 100 seconds of continuous
    /// registered combat.
    /// </summary>
    public bool InCombat
    {
        get
        {
            return _combatMonsterEnergy >= 100.0f;
        }
    }

    public List<Character> CombatMonsters
    {
        get
        {
            return _combatMonster;
        }
    }

    /// <summary>
    /// These delegates are kept so that OnDestroy removes the very instances Awake added. Both
    /// events route to RespawnEvent.
    /// </summary>
    Action _respawnAction = null;
    
    Action _warpToLandAction = null;
    
    /// <summary>
    /// Sets the static instance, hooks both DataManager events to RespawnEvent and resets all
    /// tracked state. A later MasterAI would replace inst.
    /// </summary>
    public void Awake()
    {
        inst = this;

        _dataManager = DataManager.Instance;

        _respawnAction = RespawnEvent;
        _dataManager.onRespawnEvent += _respawnAction;
        _warpToLandAction = RespawnEvent;
        _dataManager.onWarpToLandEvent += _warpToLandAction;

        _combatMonster = new List<Character>();

        _useInRangeCenter = false;
        _inRangeCenter = new Vector3();
        _combatMonsterEnergy = 0.0f;
        _outOfCombatTime = 0.0f;

        _areasToAvoid = new List<TransformArea>();
    }

    Action<Character> _actorDeathAction = null;

    Action<Character> _characterAction = null;

    public void Start()
    {
        _actorDeathAction = ActorOnDeath;
        Actor.onDeathEvent += _actorDeathAction;
        Player.Instance.Data.onHealthChange += OnPlayerHealthChange;
    }

    /// <summary>
    /// Removes the same handlers added in Awake and Start. Like Start, it expects Player.Instance
    /// to exist here.
    /// </summary>
    public void OnDestroy()
    {
        _dataManager.onRespawnEvent -= _respawnAction;
        _dataManager.onWarpToLandEvent -= _warpToLandAction;
        Actor.onDeathEvent -= _actorDeathAction;
        Player.Instance.Data.onHealthChange -= OnPlayerHealthChange;

        inst = null;
    }

    public List<TransformArea> AreasToAvoid
    {
        get
        {
            return _areasToAvoid;
        }
    }

    public void RegisterAreaToAvoid(Transform inTransform, float inRadius)
    {
        TransformArea newArea = new TransformArea();
        
        newArea.transform = inTransform;
        newArea.radius = inRadius;

        _areasToAvoid.Add(newArea);
    }
    
    /// <summary>
    /// Removes every entry for the transform, and also any entry whose transform has been destroyed
    /// or cleared. Logs an error only when nothing was removed. Walks backwards so RemoveAt does
    /// not shift entries still to be checked.
    /// </summary>
    public void UnregisterAreaToAvoid(Transform inTransform)
    {
        bool foundOne = false;

        for (int i = _areasToAvoid.Count - 1; i >= 0; i--)
        {
            if (_areasToAvoid[i].transform == inTransform || _areasToAvoid[i].transform == null)
            {
                _areasToAvoid.RemoveAt(i);

                foundOne = true;
            }
        }

        if (foundOne == false)
        {
            Debug.LogError("A Character with NavMeshAgentController component tried to unregister, but wasn't found!");
        }
    }

    /// <summary>
    /// Adds the character, without checking for duplicates, and raises onRegisterCombatMonster. On
    /// the first registration with playSkirmishLoop set, it stops any outro, plays the intro,
    /// spawns the loop and sets the loop's volume from the list's total max health.
    /// </summary>
    public void RegisterCombatMonster(Character inCharacter, bool playSkirmishLoop = true)
    {
        _combatMonster.Add(inCharacter);
        
        if (onRegisterCombatMonster != null)
        {
            onRegisterCombatMonster(inCharacter);
        }

        if (_combatMonster.Count == 1 && playSkirmishLoop)
        {
            PoolBoss.Despawn(PoolNames.MasterAudioSound.WAMP_Skirmish_Outro);
            PoolBoss.Despawn(PoolNames.MasterAudioSound.WAMP_Skirmish_Outro_After_Boss);
                            
            PoolBoss.Spawn(PoolNames.MasterAudioSound.WAMP_SkirmishIntro);
                            
            AudioSource _skirmishLoopSource = PoolBoss.Spawn(PoolNames.MasterAudioSound.WAMP_SkirmishLoop);
            AdjustSkirmishVolume();
        }
        
        PoolBoss.Despawn(PoolNames.MasterAudioSound.WAMP_Skirmish_Outro);
        PoolBoss.Despawn(PoolNames.MasterAudioSound.WAMP_Skirmish_Outro_After_Boss);
    }
    
    /// <summary>
    /// Volume scales with the summed MaxHealth of the combat characters, from 0.3 at none rising
    /// linearly to 1.0 at fullSkirmishVolumeTotalMaxHealth. With the default 2000 and characters
    /// totalling 1000, volume is 0.3 + 0.7 * 0.5 = 0.65, and any total at or above 2000 gives 1.
    /// Does nothing if no loop source is found.
    /// </summary>
    public void AdjustSkirmishVolume()
    {
        AudioSource skirmishLoopSource = PoolBoss.AttachBehaviourToComponent<AudioSource>(PoolNames.MasterAudioSound.WAMP_SkirmishLoop);

        if (skirmishLoopSource != null)
        {
            float totalMaxHealth = 0.0f;

            for (int i = 0; i < _combatMonster.Count; i++)
            {
                totalMaxHealth += _combatMonster[i].MaxHealth;
            }

            if (totalMaxHealth >= fullSkirmishVolumeTotalMaxHealth)
            {
                skirmishLoopSource.volume = 1.0f;
            }
            else
            {
                skirmishLoopSource.volume = 0.3f + (0.7f * (totalMaxHealth / fullSkirmishVolumeTotalMaxHealth));
            }
        }
    }

    /// <summary>
    /// Unregisters a dying character only if it is in the combat list, so deaths of other actors
    /// raise no unregister event.
    /// </summary>
    public void ActorOnDeath(Actor inActor)
    {
        if (inActor.IsCharacter == false)
        {
            return;
        }
            
        Character charc = inActor.GetComponent<Character>();

        if (charc != null)
        {
            if (_combatMonster.Contains(charc) == true)
            {
                UnregisterCombatMonster(charc);
            }
        }
    }
    
    /// <summary>
    /// The unregister event is raised even if the character was not in the list. Removing the last
    /// character despawns the loop and intro and starts the outro.
    /// </summary>
    public void UnregisterCombatMonster(Character inCharacter)
    {
        _combatMonster.Remove(inCharacter);

        if (onUnregisterCombatMonster != null)
        {
            onUnregisterCombatMonster(inCharacter);
        }
        
        if (_combatMonster.Count == 0)
        {
            AudioSource skirmishLoopSource = PoolBoss.AttachBehaviourToComponent<AudioSource>(PoolNames.MasterAudioSound.WAMP_SkirmishLoop);

            if (skirmishLoopSource != null)
            {
                PoolBoss.Despawn(skirmishLoopSource.transform);
            }

            PoolBoss.Despawn(PoolNames.MasterAudioSound.WAMP_SkirmishIntro);
            PoolBoss.Spawn(PoolNames.MasterAudioSound.WAMP_Skirmish_Outro);
        }

        PoolBoss.Despawn(PoolNames.MasterAudioSound.WAMP_Skirmish_Outro_After_Boss);
    }

    public void AddSpawnPlacement(SpawnPlacementController inNew, out SectorData outSectorData)
    {
        _dataManager.AddSpawnPlacement(inNew, out outSectorData);
    }
    
    public void RemoveSpawnPlacement(SpawnPlacementController inNew)
    {
        _dataManager.RemoveSpawnPlacement(inNew);
    }

    /// <summary>
    /// Despawns each combat character, then raises onRespawnFinishedEvent 0.1 seconds later through
    /// Utils.DelayCall.
    /// </summary>
    public void RespawnEvent()
    {
        for (int i = 0; i < _combatMonster.Count; i++)
        {
            _combatMonster[i].Despawn();
        }

        Utils.DelayCall(0.1f, delegate() {
            
            if (onRespawnFinishedEvent != null)
            {
                onRespawnFinishedEvent();
            }
        
        });
    }
    
    /// <summary>
    /// Energy rises one unit per second while characters are registered. Once it reaches 100 it
    /// stays pinned there and the out-of-combat timer resets each frame. For example, from 40 it
    /// takes 60 seconds of registered combat to reach 100 and turn InCombat true. With no
    /// characters, energy drains one per second to 0 while the timer keeps counting.
    /// </summary>
    public void Update()
    {
        if (_combatMonster.Count > 0)
        {
            if (InCombat == true)
            {
                _combatMonsterEnergy += Time.deltaTime;
                _combatMonsterEnergy = Mathf.Clamp(_combatMonsterEnergy, 100.0f, 100.0f);
                _outOfCombatTime = 0.0f;
            }
            else
            {
                _combatMonsterEnergy += Time.deltaTime;
                _combatMonsterEnergy = Mathf.Clamp(_combatMonsterEnergy, 0.0f, 100.0f);
                _outOfCombatTime += Time.deltaTime;
            }
        }
        else
        {
            _combatMonsterEnergy -= Time.deltaTime;
            _combatMonsterEnergy = Mathf.Clamp(_combatMonsterEnergy, 0.0f, 100.0f);
            _outOfCombatTime += Time.deltaTime;
        }
    }
    
    /// <summary>
    /// Only an exact drop to zero health raises onRespawnStartedEvent; other health changes are
    /// ignored.
    /// </summary>
    public void OnPlayerHealthChange(float inOldHealth, float inCurrentHealth, float inMaxHealth)
    {
        if (inCurrentHealth == 0f)
        {
            onRespawnStartedEvent?.Invoke();
        }
    }
}
