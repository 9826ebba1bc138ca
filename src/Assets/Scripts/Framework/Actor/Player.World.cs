using System;
using System.Collections.Generic;
using TalneRex.Utility;
using UnityEngine;

// The player among the world's things: what it interacts with, where it respawns, the boss it fights and who tracks it.
public partial class Player
{
    public enum MeleeAttackType { Slash, Thrust, Bludgeon }

    [Serializable]
    public class BossTarget
    {
        [Tooltip("Where attacks on the boss aim")]
        public Transform chest;
    }

    [Serializable]
    public class TrackingList
    {
        public List<Transform> TargetList = new List<Transform>();
    }

    [Serializable]
    public class PlayerSkin
    {
        [Tooltip("Animator played when a boss first appears")]
        public Animator bossInit;
    }

    // The body heat the player keeps, the warmer the less cold.
    [Serializable]
    public class TemperatureStats
    {
        public Player _owner;

        public float AverageHeat { get { return _owner != null ? _owner.stats.current.cold.max - _owner.stats.current.cold.value : 0f; } }
    }

    [Serializable]
    public class FootHealth
    {
        public int level = 1;

        public void SetLevel(int inLevel) { level = inLevel; }
    }

    // The dragon's foot the player rides on top of, and the effects it left.
    [Serializable]
    public class DragonFoot
    {
        public FootHealth health = new FootHealth();
        public List<GameObject> spawnedParticles = new List<GameObject>();
    }

    [Header("World")]
    public IInteractable interactable;
    public PlayerSpawn Spawn;
    public BossTarget boss;
    public TrackingList TrackingUnit = new TrackingList();
    public PlayerSkin playerSkin = new PlayerSkin();
    public TemperatureStats TempLocalStats = new TemperatureStats();
    public MonoBehaviour playerUITree;
    public DragonFoot dragonFoot = new DragonFoot();

    partial void AwakeWorld()
    {
        TempLocalStats._owner = this;
    }
}
