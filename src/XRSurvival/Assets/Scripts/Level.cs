using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

// The level the arrows fly in: a runner for coroutines that outlive an arrow, its pooled effects and sounds, and its water line.
public class Level : MonoBehaviour
{
    public enum FX { Blood, BloodSpill }

    public static Level _instance;

    public static Player Player { get { return global::Player.Instance; } }

    // Height of the water surface: at or below it is in water. No water until a scene sets it.
    public static float waterHeight = float.MinValue;

    static Level()
    {
        EngineLoop.AddReset(() => { _instance = null; waterHeight = float.MinValue; arrowShown = false; });
    }

    // Whether the nocked arrow shows on the bow.
    public static bool arrowShown;
    public static void ShowArrow() { arrowShown = true; }
    public static void ToggleShowArrow() { arrowShown = !arrowShown; }

    public static Level Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<Level>() ?? new GameObject("Level").AddComponent<Level>();
            return _instance;
        }
    }

    // An object made from the prefab of that name under Resources; an empty one when there is none.
    public static GameObject SpawnObj(string inName)
    {
        GameObject prefab = Resources.Load<GameObject>(inName);
        if (prefab != null)
            return Instantiate(prefab);
        Debug.LogWarning("Level: no prefab " + inName);
        return new GameObject(inName);
    }

    // Spawn a pooled effect where given, from its pool when there is one.
    public static PoolNames.PoolManagerObj SpawnObj(PoolNames.PoolManagerObj inObj, Vector3 inPosition, Quaternion inRotation)
    {
        if (inObj == null || inObj.transform == null)
            return inObj;
        string poolName = inObj.pool.ToString();
        if (PoolManager.Pools.ContainsKey(poolName))
            PoolManager.Pools[poolName].Spawn(inObj.transform, inPosition, inRotation);
        else
            Instantiate(inObj.transform, inPosition, inRotation);
        return inObj;
    }

    // An action run once, on the level's next frame.
    public void AddRunOnceAction(System.Action inAction)
    {
        StartCoroutine(RunOnce(inAction));
    }

    public System.Collections.IEnumerator RunOnce(System.Action inAction)
    {
        yield return null;
        inAction();
    }

    // Back to its pool when it came from one, else destroyed.
    public static void Despawn(Transform inTransform)
    {
        if (inTransform == null)
            return;
        foreach (KeyValuePair<string, SpawnPool> pool in PoolManager.Pools)
        {
            if (pool.Value != null && pool.Value.IsSpawned(inTransform))
            {
                pool.Value.Despawn(inTransform);
                return;
            }
        }
        Destroy(inTransform.gameObject);
    }

    public static void PlayAudioAtPoint(PoolNames.MasterAudioSound inSound, Vector3 inPosition)
    {
        if (inSound != null)
            inSound.PlaySoundAndForget(inPosition);
    }

    // A blood effect at the point, facing along the normal.
    public static void PlayFx(FX inFx, Vector3 inPosition, Vector3 inNormal = default(Vector3))
    {
        GameObject fx = SpawnObj(inFx.ToString());
        fx.transform.position = inPosition;
        if (inNormal != Vector3.zero)
            fx.transform.rotation = Quaternion.LookRotation(inNormal);
    }
}
