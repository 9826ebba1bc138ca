using UnityEngine;

// Keeps the pooled objects of the scene: the container that objects detached from their owner wait in.
public class PooledObjectManager : MonoBehaviour
{
    public static PooledObjectManager _mgr;

    public Transform tempPoolContainer;

    public static PooledObjectManager MGR
    {
        get
        {
            if (_mgr == null)
                _mgr = FindObjectOfType<PooledObjectManager>() ?? new GameObject("PooledObjectManager").AddComponent<PooledObjectManager>();
            return _mgr;
        }
    }

    public Transform TempPoolContainer
    {
        get
        {
            if (tempPoolContainer == null)
            {
                tempPoolContainer = new GameObject("TempPoolContainer").transform;
                tempPoolContainer.SetParent(transform, false);
            }
            return tempPoolContainer;
        }
    }
}
