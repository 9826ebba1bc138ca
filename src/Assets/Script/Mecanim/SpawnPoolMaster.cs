using UnityEngine;

// The master of the spawned objects: where objects made at run time are kept.
public partial class SpawnPoolMaster : MonoBehaviour
{
    [Tooltip("Parent of the objects made at run time that are thrown away with the level")]
    public Transform disposableParent;

    public static SpawnPoolMaster self
    {
        get
        {
            SpawnPoolMaster master = SingletonManager.Get<SpawnPoolMaster>();
            if (master.disposableParent == null)
                master.disposableParent = new GameObject("Disposable").transform;
            return master;
        }
    }
}
