using System.Collections.Generic;
using UnityEngine;

// One shared copy of each particle prefab, moved to where it is wanted and played again.
public static class ParticlePool
{
    static readonly Dictionary<Transform, Transform> _global = new Dictionary<Transform, Transform>();

    public static Transform GetOrCreateGlobalParticle(Transform inPrefab, Transform inAt)
    {
        if (inPrefab == null || inAt == null)
            return null;
        if (!_global.TryGetValue(inPrefab, out Transform particle) || particle == null)
            _global[inPrefab] = particle = Object.Instantiate(inPrefab);
        particle.SetPositionAndRotation(inAt.position, inAt.rotation);
        foreach (ParticleSystem system in particle.GetComponentsInChildren<ParticleSystem>())
            system.Play();
        return particle;
    }
}
