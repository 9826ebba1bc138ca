/*
 * Registers one navmesh tile with NavMeshStream while enabled, keyed by tileZ << 16 | tileX, so
 * tile (3, 2) is key 131075. On disable it unregisters and removes any navmesh link instances it
 * holds, emptying both lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NavMeshRef : MonoBehaviour
{
    [System.Serializable]
    public class NavMeshLinkDetail
    {
        public Vector3 position;
        public Quaternion rotation;
        public float linkWidth;
    }

    public int tileX;
    public int tileZ;
    [HideInInspector]
    public NavMeshLinkDetail[] topLinks;
    [HideInInspector]
    public NavMeshLinkDetail[] rightLinks;

    public List<NavMeshLinkInstance> _topLinkInsts;
    public List<NavMeshLinkInstance> _rightLinkInsts;

    public void OnEnable()
    {
        NavMeshStream.Inst.TileLoaded(this);
    }

    public void OnDisable()
    {
        // During application quit Inst would create a new stream because OnApplicationQuit has
        // cleared it, so unregistering is skipped then.
        if (!NavMeshStream.ShuttingDown)
            NavMeshStream.Inst.TileUnloaded(this);

        if (_topLinkInsts != null)
        {
            foreach (NavMeshLinkInstance n in _topLinkInsts)
            {
                NavMesh.RemoveLink(n);
            }

            _topLinkInsts.Clear();
        }

        if (_rightLinkInsts != null)
        {
            foreach (NavMeshLinkInstance n in _rightLinkInsts)
            {
                NavMesh.RemoveLink(n);
            }

            _rightLinkInsts.Clear();
        }
    }
}
