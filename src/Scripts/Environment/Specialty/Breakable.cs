/*
 * Breaks an object on one BreakObject call: hides the mesh, disables its collider, freezes its
 * body and blasts the debris bodies outward. It may spawn at most one item, plays an optional
 * sound and FX, then destroys the whole object after dieTime seconds.
 */
using System.Collections;
using UnityEngine;
using NodeCanvas.Framework;
using PathologicalGames;

public class Breakable : MonoBehaviour
{
    public MeshRenderer mesh;
    public Collider col;
    public Rigidbody rb;
    public GameObject debrisParent;
    public Rigidbody[] debris;
    public float breakForceMin;
    public float breakForceMax;
    public float explosionRadiusMin;
    public float explosionRadiusMax;
	public OnDestroySpawn[] onDestroyObjects;
	public PoolNames.PoolManagerObj fx;
    public PoolNames.MasterAudioSound sound;
    public float dieTime;

    public void BreakObject()
    {
        mesh.enabled = false;
        // Read before the collider is disabled, because Unity reports empty bounds for a disabled
        // collider.
        float topY = col.bounds.max.y;
        col.enabled = false;
        rb.isKinematic = true;

        for(int i = 0; i < debris.Length; i ++)
        {
            debris[i].isKinematic = false;
            debris[i].AddExplosionForce(Random.Range(breakForceMin, breakForceMax), rb.position, Random.Range(explosionRadiusMin, explosionRadiusMax));
        }

		// Each entry rolls its own chance in order and the first success ends the loop, so chances
		// 0.5 and 0.5 give 50% and 25%; entries with a null item never spawn.
		for (int i = 0; i < onDestroyObjects.Length; i++)
		{
			if (Random.value < onDestroyObjects[i].chance && onDestroyObjects[i].item != null)
            {
				PoolManager.Pools[Item.poolName].Spawn(onDestroyObjects[i].item.transform, transform.position, transform.rotation);
				break;
			}
		}

        if (sound != PoolNames.MasterAudioSound.None)
            MAH.PlaySfx(sound);
		
		if(fx != PoolNames.PoolManagerObj.None) {
			Vector3 tempPos = transform.position;
			tempPos.y = topY;
			
			PoolManager.Pools[fx.pool.ToString()].Spawn(fx.transform, tempPos, transform.rotation);
		}

        StartCoroutine(WaitToDestroy());
    }

    public IEnumerator WaitToDestroy()
    {
        yield return new WaitForSeconds(dieTime);

        Destroy(gameObject);
    }

    [System.Serializable]
	public class OnDestroySpawn
	{
        [Tooltip("Leave 1 item null to have a chance to spawn nothing.")]
        public InteractableItem item;
		public float chance;
	}
}
