using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

// Shows its object, then takes it out of the world after its life time: back to its pool when it came from one, else destroyed.
public class AutoDestroy : MonoBehaviour
{
    [Tooltip("How long the object stays, in seconds")]
    public float lifeTime = 1f;

    public void Execute()
    {
        foreach (Transform child in GetComponentsInChildren<Transform>(true))
            child.gameObject.SetActive(true);

        StartCoroutine(DestroyAfterLifeTime());
    }

    IEnumerator DestroyAfterLifeTime()
    {
        yield return new WaitForSeconds(lifeTime);

        foreach (KeyValuePair<string, SpawnPool> pool in PoolManager.Pools)
        {
            if (pool.Value.IsSpawned(transform))
            {
                pool.Value.Despawn(transform);
                yield break;
            }
        }

        Destroy(gameObject);
    }
}
