/*
 * Attaches a pooled particle trail to this object and, on despawn, leaves it behind in the world
 * instead of letting it vanish with its owner. Spawn creates the trail, and Despawn moves it to
 * the pool container at this object's current pose and stops emission. OnDisable and the delayed
 * call in DoUpdate both go through Despawn.
 */
using UnityEngine;

public class ProjectileTrailDetach : MonoBehaviour
{
    public Transform targetParent;
    public PoolNames.PoolManagerObj particle;
    public float despawnTime;
    public Transform _spawnedParticle;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Spawn()
    {
        _spawnedParticle = particle.Spawn(transform, true, true, PooledObjectManager.MGR.TempPoolContainer);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Despawn()
    {
        // The trail is reparented before its pose is copied, so it stays where the projectile was
        // after the projectile moves on or is deactivated.
        _spawnedParticle.SetParent(PooledObjectManager.MGR.TempPoolContainer);
        _spawnedParticle.position = transform.position;
        _spawnedParticle.rotation = transform.rotation;
        _spawnedParticle.GetComponent<ParticleSystem>().Stop();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        if(_spawnedParticle != null)
            Despawn();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void DoUpdate()
    {
        if (_spawnedParticle)
            this.DoTimeScaledWaitForSeconds(despawnTime * Time.timeScale, delegate() { Despawn(); });
    }
}
