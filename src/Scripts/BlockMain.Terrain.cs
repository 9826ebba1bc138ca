using UnityEngine;

// The block's terrain: its collider and the colliders casting friction on it.
public partial class BlockMain
{
    [System.Serializable]
    public class BlockTerrain
    {
        public TerrainCollider terrainCollider;
        public FrictionCasterMono frictionCasterMono;
    }

    public BlockTerrain terrain = new BlockTerrain();
}
