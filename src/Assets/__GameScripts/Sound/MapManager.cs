using TalneRex;
using UnityEngine;

// The map's ground surfaces: which surface lies at a point (the level's ground layers, else the ground's GroundSurfaceDesignator) and how deep its snow is.
public class MapManager : MonoBehaviour
{
    public static MapManager MGR;

    [Tooltip("How far around a point the ground is looked for")]
    public float probeRadius = 0.5f;
    [Tooltip("Snow deeper than this is deep snow")]
    public float deepSnowDepth = 0.6f;

    public float _snowDepth;

    public void Awake()
    {
        MGR = this;
    }

    public void OnDestroy()
    {
        if (MGR == this)
            MGR = null;
    }

    public GroundSurfaceType GetSurfaceType(Vector3 inPosition)
    {
        foreach (var col in Physics.OverlapSphere(inPosition, probeRadius))
        {
            if (col.isTrigger)
                continue;
            GameController gc = GameController.Instance;
            bool groundLayer = gc != null && (gc.layerMaskGround & (1 << col.gameObject.layer)) != 0;
            GroundSurfaceInfo info = groundLayer ? gc.GetGroundSurfaceInfoFromCollider(col) : col.transform.root.GetComponent<GroundSurfaceDesignator>()?.info;
            if (info == null)
                continue;
            GroundSurfaceType type = info.isWater ? GroundSurfaceType.InWater : info.surfaceType;
            _snowDepth = type == GroundSurfaceType.Snow ? col.bounds.max.y - col.transform.position.y : 0f;
            return type;
        }
        _snowDepth = 0f;
        return GroundSurfaceType.None;
    }

    // The snow depth found by the last surface check.
    public float GetSnowDepth()
    {
        return _snowDepth;
    }

    public bool InDeepSnow(Vector3 inPosition)
    {
        return GetSurfaceType(inPosition) == GroundSurfaceType.Snow && _snowDepth > deepSnowDepth;
    }
}
