/*
 * One controller per scene is reached through Instance, which Awake sets and OnDestroy clears only
 * if it still points here, so destroying an older controller doesn't unset a newer one. Ground
 * queries look up a collider's surface first in terrainToMeshInfo by GameObject instance ID, then
 * in a designator on the collider's root, and otherwise fall back to Rock. Terrain texels map to
 * surface types through the alpha map. It also keeps a list of the characters in play without
 * duplicates, and it ticks the raven drops every frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalneRex
{
    // The level's controller: ground surfaces under characters and the characters currently in play.
    public class GameController : MonoBehaviour
    {
        [System.Serializable]
        public class LayerMaskSettings
        {
            [Tooltip("Layer of walls and other things that block or brace")]
            public int ObstructionLayerMask;
        }

        public static GameController Instance;

        public LayerMaskSettings LayerMasks = new LayerMaskSettings();

        [Tooltip("Layers that count as ground for surface checks")]
        public LayerMask layerMaskGround;
        [Tooltip("Instance ID of the collider that the terrain was converted to")]
        public int terrainToMeshID;
        [Tooltip("Surface types of the terrain alpha map, by layer index")]
        public GroundSurfaceType[] alphaMapSurfaceTypes = new GroundSurfaceType[0];
        [Tooltip("Alpha map of the terrain: the layer index at each texel")]
        public Texture2D alphaMap;
        public DebugFightManager debugFightManager = DebugFightManager.instance;

        public Dictionary<int, GroundSurfaceInfo> terrainToMeshInfo = new Dictionary<int, GroundSurfaceInfo>();
        public List<Character> _hands = new List<Character>();
        public TempleManager templeManager = new TempleManager();
        public RavenDrops ravenDrops = new RavenDrops();

        public void Awake()
        {
            Instance = this;
        }

        public void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        public void Update()
        {
            ravenDrops.Update(Time.deltaTime);
        }

        // Objects spawned into the level are parented under the level's controller.
        public Transform GetLevelParent()
        {
            return transform;
        }

        public void AddToHands(Character inCharacter)
        {
            if (!_hands.Contains(inCharacter))
                _hands.Add(inCharacter);
        }

        public void RemoveFromHands(Character inCharacter)
        {
            _hands.Remove(inCharacter);
        }

        public GroundSurfaceType GetSurfaceTypeFromAlphaMap(Vector2 inTextureCoord)
        {
            if (alphaMap == null || alphaMapSurfaceTypes.Length == 0)
                return GroundSurfaceType.Rock;
            // The UV is scaled by size minus one so that 1.0 lands on the last texel. For example,
            // on a 256-wide map, x 0.5 gives floor(127.5) = 127.
            Color c = alphaMap.GetPixel(Mathf.FloorToInt(inTextureCoord.x * (alphaMap.width - 1)), Mathf.FloorToInt(inTextureCoord.y * (alphaMap.height - 1)));
            // The red channel stores the layer index as a byte, so r = 3/255 rounds to 3. An index
            // past the table is clamped to the last entry: 9 with four surface types gives 3.
            int layer = Mathf.Clamp(Mathf.RoundToInt(c.r * 255f), 0, alphaMapSurfaceTypes.Length - 1);
            return alphaMapSurfaceTypes[layer];
        }

        public GroundSurfaceInfo GetGroundSurfaceInfoFromCollider(Collider inCollider)
        {
            GroundSurfaceInfo info;
            // An entry found here takes precedence over any designator on the root.
            if (terrainToMeshInfo.TryGetValue(inCollider.gameObject.GetInstanceID(), out info))
                return info;
            GroundSurfaceDesignator designator = inCollider.transform.root.GetComponent<GroundSurfaceDesignator>();
            if (designator != null)
                return designator.info;
            return new GroundSurfaceInfo { surfaceType = GroundSurfaceType.Rock };
        }
    }
}
