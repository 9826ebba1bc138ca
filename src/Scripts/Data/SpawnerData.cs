/*
 * Places a spawner in the world and decides, when the player comes into range, whether its record
 * should spawn. Spawn hands the spawner's position and rotation to the record's own Spawn.
 * OnEnterInRange reads the option flags: Won means the spawner is spent, and the core-boss and
 * boss flags spawn once SynchronizeManager reports that defeat. A Once or OnceWhenDead flag turns
 * the option into Won, so later entries do nothing.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
namespace TalneRex.Data
{
    public class SpawnerData : ObjectData
    {
        [Tooltip("The radius from the spawner to spawn. 0 will spawn directly where the spawner is placed.")]
        public float spawnRadius;
        [Tooltip("Use this to know how many items we want to spawn base on chance")]
        public CountChance[] countTable;
        [Tooltip("Use this to know what kind of item and the chance to spawn it")]
        public SpawnInfo[] spawnTable;
        public SRSpawner _sdRecord;

        public SRSpawner.SpawnOption _spawnOption;

        public SpawnerData() : base(null, 0.0f, Vector3.zero, Quaternion.identity, false) { }

        // Spawns the record's spawn table where the spawner stands.
        public void Spawn()
        {
            // Without a record, nothing spawns.
            if (_sdRecord != null)
                _sdRecord.Spawn(_position, _rotation);
        }
        public SRSpawner.SpawnOption SpawnOption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _spawnOption;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool OnEnterInRange()
        {
            // Won is compared as a whole value, not tested as a flag.
            if (_spawnOption == SRSpawner.SpawnOption.Won)
            {
                return false;
            }
            // The boss check below reads _spawnOption after this block may have replaced it with
            // Won.
            if ((_spawnOption & SRSpawner.SpawnOption.OnceWhenCoreBossDefeated) != SRSpawner.SpawnOption.None)
            {
                if (SynchronizeManager.Get().IsCoreBossDefeated())
                {
                    // Without Once or OnceWhenDead the option is kept, so the record spawns again
                    // on every entry while the boss stays defeated.
                    if ((_spawnOption & (SRSpawner.SpawnOption.Once | SRSpawner.SpawnOption.OnceWhenDead)) != SRSpawner.SpawnOption.None)
                    {
                        _spawnOption = SRSpawner.SpawnOption.Won;
                    }
                    Spawn();
                }
            }
            if ((_spawnOption & SRSpawner.SpawnOption.OnceWhenBossDefeated) != SRSpawner.SpawnOption.None)
            {
                if (SynchronizeManager.Get().IsBossDefeated())
                {
                    if ((_spawnOption & (SRSpawner.SpawnOption.Once | SRSpawner.SpawnOption.OnceWhenDead)) != SRSpawner.SpawnOption.None)
                    {
                        _spawnOption = SRSpawner.SpawnOption.Won;
                    }
                    Spawn();
                }
                // True whenever OnceWhenBossDefeated is set, spawned or not; the core-boss path
                // alone returns false even after spawning.
                return true;
            }
            return false;
        }
    }
}
