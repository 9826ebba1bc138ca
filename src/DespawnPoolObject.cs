/*
 * Each time the object is enabled, it picks a delay, waits for it in a coroutine, then despawns.
 * BossAdd objects are only deactivated, and all others are returned to the PoolManager pool whose
 * key is the enum value's name. The behaviour can also disable itself afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public partial class DespawnPoolObject : MonoBehaviour
{
	public float despawnTimer;
	[Tooltip("If set the despawn time will be random between despawnTimer and maxDespawnTimer.")]
	public float maxDespawnTimer;
	public PoolNames.PoolManagerPoolNames pool;
	public bool disableComponentOnDespawn;
	
	public float _despawnTime;

    public void OnEnable()
    {
        // The random range is used only when the maximum exceeds despawnTimer; for example, 2 and
        // 5 give a delay between 2 and 5 seconds, while a maximum of 0 falls back to the fixed
        // despawnTimer.
        if (maxDespawnTimer > despawnTimer)
        {
            _despawnTime = Random.Range(despawnTimer, maxDespawnTimer);
        }
        else
        {
            _despawnTime = despawnTimer;
        }
        StartCoroutine(WaitForDespawn());
    }

    public IEnumerator WaitForDespawn()
	{
		yield return new WaitForSeconds(_despawnTime);
		Despawn();
	}
	
	public void Despawn()
	{
        if (pool == PoolNames.PoolManagerPoolNames.BossAdd)
        {
            // we're going to toggle off the gameobject for reactivation potential later
            this.gameObject.SetActive(false);
        }
        else
        {
            PoolManager.Pools[pool.ToString()].Despawn(transform);
        }
        
        // we'll also disable a component
        DisableComponentIfSet();
	}

	public void DisableComponentIfSet()
	{
		if (disableComponentOnDespawn)
			enabled = false;
	}
}
