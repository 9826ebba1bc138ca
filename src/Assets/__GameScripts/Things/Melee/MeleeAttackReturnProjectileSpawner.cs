/*
 * Spawns a pooled puzzle projectile at spawnPoint, facing along its forward axis, each time this
 * component is enabled, and passes hits on to it. Every enable spawns a new projectile and
 * replaces the stored reference, so HitSpawnedProjectile always targets the most recent one.
 */
using UnityEngine;

public class MeleeAttackReturnProjectileSpawner : MonoBehaviour
{
    public Transform spawnPoint;
    public PoolNames.PoolManagerObj projectile;
    public PuzzleDamageableObject _spawnedProjectile;
    public PuzzleDamageableObject SpawnedProjectile
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _spawnedProjectile;
        }
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        _spawnedProjectile = projectile.Spawn(spawnPoint.position, spawnPoint.forward).GetComponent<PuzzleDamageableObject>();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void HitSpawnedProjectile(float inDamage, Vector3 inDirection)
    {
        SpawnedProjectile.HitPuzzleObject(inDamage, inDirection);
    }
}
