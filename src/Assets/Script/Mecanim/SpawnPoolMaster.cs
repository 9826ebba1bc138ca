using UnityEngine;

// The master of the spawned objects: where objects made at run time are kept.
public partial class SpawnPoolMaster : MonoBehaviour
{
    static SpawnPoolMaster _self;

    [Tooltip("Parent of the objects made at run time that are thrown away with the level")]
    public Transform disposableParent;

    public static SpawnPoolMaster self
    {
        get
        {
            if (_self == null)
                _self = FindObjectOfType<SpawnPoolMaster>() ?? new GameObject("SpawnPoolMaster").AddComponent<SpawnPoolMaster>();
            if (_self.disposableParent == null)
                _self.disposableParent = new GameObject("Disposable").transform;
            return _self;
        }
    }
}
