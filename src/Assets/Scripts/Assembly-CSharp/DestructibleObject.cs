/*
 * The object registers with DestructionMgr while enabled, so it can be found by its game object.
 * It explodes once: it records the point and normal, pushes the chunks of a child FracturedObject,
 * and can spawn an effect.
 */
using UnityEngine;

// An object that blows apart (through its fractured object) when a hit or explosion reaches it.
public class DestructibleObject : MonoBehaviour
{
    [Tooltip("Force of the explosion on the chunks")]
    public float explosionForce = 1f;
    [Tooltip("Radius of the explosion on the chunks")]
    public float explosionRadius = 1f;
    public GameObject spawnOnExplosion;

    public bool _exploded;
    public Vector3 _explosionPoint;
    public Vector3 _explosionNormal;

    public void OnEnable() { DestructionMgr.Instance.Register(this); }

    public void OnDisable() { DestructionMgr.Instance.Unregister(this); }

    public void ActivateDestructibleObjectExplosion(Vector3 inPoint, Vector3 inNormal, bool inSpawnEffects = true)
    {
        // Once _exploded is set, later calls do nothing, and nothing here resets it.
        if (_exploded)
            return;
        _exploded = true;
        _explosionPoint = inPoint;
        _explosionNormal = inNormal;
        FracturedObject fractured = GetComponentInChildren<FracturedObject>();
        if (fractured != null)
            fractured.ExplodeTarget(inPoint, explosionForce, explosionRadius);
        // A zero normal can't give LookRotation a direction, so the effect faces world up instead.
        if (inSpawnEffects && spawnOnExplosion != null)
            Instantiate(spawnOnExplosion, inPoint, Quaternion.LookRotation(inNormal.sqrMagnitude > 0f ? inNormal : Vector3.up));
    }
}
