using UnityEngine;

// The application's lasting managers: the pools effects spawn from, and the frame-rate scale of per-frame lerps.
public partial class ApplicationManager : MonoBehaviour
{
    // Spawns pooled objects into the pool named by the object's pool, made when missing.
    public class PoolSpawner
    {
        public Transform Instantiate(PoolNames.PoolManagerObj inObject, Vector3 inPosition, Quaternion? inRotation, Transform inParent, bool inKeepUpright)
        {
            if (inObject == null || inObject.transform == null)
                return null;
            string poolName = inObject.pool.ToString();
            if (!PathologicalGames.PoolManager.Pools.TryGetValue(poolName, out PathologicalGames.SpawnPool pool))
                pool = PathologicalGames.PoolManager.Pools.Create(poolName);
            Quaternion rotation = inRotation ?? (inKeepUpright ? Quaternion.identity : inObject.transform.rotation);
            return pool.Spawn(inObject.transform, inPosition, rotation, inParent);
        }
    }

    public PoolSpawner poolManager = new PoolSpawner();

    public static ApplicationManager Instance { get { return SingletonManager.Get<ApplicationManager>(); } }

    // A lerp factor tuned at 60 frames a second, scaled to this frame's length.
    public static float frameLerpValue { get { return Mathf.Clamp01(Time.deltaTime * 60f); } }
}
