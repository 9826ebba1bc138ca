/*
 * Looks up which active terrain covers a world position and reads data from it: that terrain
 * itself, the splat-layer weights at that spot, the index of the first painted layer, a value read
 * from the red channel of its holes texture, or its height. Each public lookup repeats the same
 * test: a terrain covers the XZ footprint from its transform position out to twice its bounds
 * extents, edges included, and the first match in Terrain.activeTerrains wins. The texture queries
 * then turn the terrain-local position into alphamap cell indices with ConvertToSplatMapCoordinate
 * and read a single 1×1 alphamap block.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using UnityEngine.Rendering;

/// <summary>
/// Terrain surface class
/// </summary>
public class TerrainSurface
{
    #region METHODS

    public static Terrain GetTerrainFromPositionInEditor(Vector3 worldPos)
    {
        var list = Terrain.activeTerrains;

        // The first match in array order is returned, so a point on an edge shared by two tiles
        // goes to the earlier one. For example, a terrain at x = 100 with extents.x = 250 covers x
        // from 100 to 600.
        for (int i = 0; i < list.Length; i++)
        {
            var t = list[i];
            var terrain = t.terrainData.bounds.extents;
            var terrainPos = t.transform.position;

            var xSize = (terrain.x * 2) + terrainPos.x;
            var zSize = (terrain.z * 2) + terrainPos.z;

            if (worldPos.x <= xSize && worldPos.x >= terrainPos.x && worldPos.z <= zSize && worldPos.z >= terrainPos.z)
            {
                return t;
            }
        }

        return null;
    }

    public static Terrain GetTerrainFromPosition(Vector3 worldPos)
    {
        var list = Terrain.activeTerrains;

        for (int i = 0; i < list.Length; i++)
        {
            var t = list[i];
            var terrain = t.terrainData.bounds.extents;
            var terrainPos = t.transform.position;

            var xSize = (terrain.x * 2) + terrainPos.x;
            var zSize = (terrain.z * 2) + terrainPos.z;

            if (worldPos.x <= xSize && worldPos.x >= terrainPos.x && worldPos.z <= zSize && worldPos.z >= terrainPos.z)
            {
                return t;
            }
        }

        return null;
    }

    /// <summary>
    /// Appends one weight per splat layer to outResult without clearing it first. When no terrain
    /// covers the point, outResult is left unchanged and null is returned.
    /// </summary>
    public static Terrain GetTextureMix(Vector3 worldPos, System.Collections.Generic.List<float> outResult)
    {
        var list = Terrain.activeTerrains;

        for (int i = 0; i < list.Length; i++)
        {
            var t = list[i];
            var terrain = t.terrainData.bounds.extents;
            var terrainPos = t.transform.position;

            var xSize = (terrain.x * 2) + terrainPos.x;
            var zSize = (terrain.z * 2) + terrainPos.z;

            if (worldPos.x <= xSize && worldPos.x >= terrainPos.x && worldPos.z <= zSize && worldPos.z >= terrainPos.z)
            {
                var modifiedPos = worldPos;

                // Remove position of terrain
                modifiedPos -= t.transform.position;

                // The position is made terrain-local above because the conversion divides by
                // terrain size alone, with no origin offset.
                Vector3 terrainCord = ConvertToSplatMapCoordinate(modifiedPos, t);
                float[,,] matrix = t.terrainData.GetAlphamaps((int)terrainCord.x, (int)terrainCord.z, 1, 1);
                for (int x = 0; x < matrix.GetLength(2); x++)
                {
                    outResult.Add(matrix[0, 0, x]);
                }

                return t;
            }
        }

        return null;
    }


    /// <summary>
    /// Returns the index of the first layer with a nonzero weight. If no terrain covers the point,
    /// or every weight is zero, it returns 255 and snowDepth stays at -1. A terrain that covers the
    /// point but has all-zero weights does not end the search; the loop goes on to later terrains.
    /// </summary>
    public static int GetMainTexture(Vector3 worldPos, out float snowDepth)
    {
        var list = Terrain.activeTerrains;
        snowDepth = -1;
        
        for (int i = 0; i < list.Length; i++)
        {
            var t = list[i];
            var terrain = t.terrainData.bounds.extents;
            var terrainPos = t.transform.position * 2;
            terrainPos = t.transform.position;

            var xSize = (terrain.x * 2) + terrainPos.x;
            var zSize = (terrain.z * 2) + terrainPos.z;

            if (worldPos.x <= xSize && worldPos.x >= terrainPos.x && worldPos.z <= zSize && worldPos.z >= terrainPos.z)
            {
                var modifiedPos = worldPos;

                // Remove position of terrain
                modifiedPos -= t.transform.position;

                Vector3 terrainCord = ConvertToSplatMapCoordinate(modifiedPos, t);
                float[,,] matrix = t.terrainData.GetAlphamaps((int) terrainCord.x, (int) terrainCord.z, 1, 1);
                
                for (var j = 0; j < matrix.GetLength(2); j++)
                {
                    if (matrix[0, 0, j] != 0)
                    {
                        // Only layers 0 and 1 read the holes texture; any later layer sets
                        // snowDepth to 0.
                        if (j < 2)
                        {
                            // The holes texture is bound as the active RenderTexture so that
                            // ReadPixels can copy it into a CPU-side Texture2D. The previously
                            // active target is restored right after, so other rendering is not
                            // left pointing at it.
                            RenderTexture usedRT = RenderTexture.active;
                   
                            RenderTexture.active = t.terrainData.holesTexture;
                            Texture2D tex = new Texture2D(t.terrainData.holesTexture.width, t.terrainData.holesTexture.height);
                            tex.ReadPixels(new Rect(0, 0, t.terrainData.holesTexture.width, t.terrainData.holesTexture.height), 0, 0);
                            RenderTexture.active = usedRT;
                            // The texture is sampled at the alphamap cell indices. The red value
                            // is doubled and then scaled by 255, so a red value of 0.5 gives 255.
                            snowDepth = tex.GetPixel((int) terrainCord.x, (int) terrainCord.z).r * 2;
                            snowDepth *= 255;
                        }
                        else
                        {
                            snowDepth = 0.0f;
                        }
                        
                        return j;
                    }
                }
            }
        }

        return 255;
    }

    /// <summary>
    /// Unlike GetMainTexture, this picks the first layer whose weight is above 0.75 and returns red
    /// × 2 with no 255 scaling. It returns 0 when no terrain or no layer qualifies.
    /// </summary>
    public static float GetSnowDepth(Vector3 worldPos, System.Action<AsyncGPUReadbackRequest> inCallback = null)
    {
        var list = Terrain.activeTerrains;

        for (int i = 0; i < list.Length; i++)
        {
            var t = list[i];
            var terrain = t.terrainData.bounds.extents;
            var terrainPos = t.transform.position * 2;
            terrainPos = t.transform.position;

            var xSize = (terrain.x * 2) + terrainPos.x;
            var zSize = (terrain.z * 2) + terrainPos.z;

            if (worldPos.x <= xSize && worldPos.x >= terrainPos.x && worldPos.z <= zSize && worldPos.z >= terrainPos.z)
            {
                var modifiedPos = worldPos;

                // Remove position of terrain
                modifiedPos -= t.transform.position;

                Vector3 terrainCord = ConvertToSplatMapCoordinate(modifiedPos, t);
                float[,,] matrix = t.terrainData.GetAlphamaps((int) terrainCord.x, (int) terrainCord.z, 1, 1);
                
                for (var j = 0; j < matrix.GetLength(2); j++)
                {
                    if (matrix[0, 0, j] > 0.75f)
                    {
                        RenderTexture usedRT = RenderTexture.active;
                   
                        RenderTexture.active = t.terrainData.holesTexture;
                        Texture2D tex = new Texture2D(t.terrainData.holesTexture.width, t.terrainData.holesTexture.height);
                        tex.ReadPixels(new Rect(0, 0, t.terrainData.holesTexture.width, t.terrainData.holesTexture.height), 0, 0);
                        RenderTexture.active = usedRT;
                        return tex.GetPixel((int) terrainCord.x, (int) terrainCord.z).r * 2;
                    }
                }
            }
        }

        return 0;
    }
    
    /// <summary>
    /// Tries both terrain lookups in turn and returns -1 when neither finds a terrain.
    /// Terrain.SampleHeight gives the height relative to the terrain's own position, and the
    /// terrain's y offset is not added here.
    /// </summary>
    public static float SampleTerrainHeight(Vector3 inPosition)
    {
        var terrain = TerrainSurface.GetTerrainFromPosition(inPosition);

        if (terrain == null)
        {
            terrain = TerrainSurface.GetTerrainFromPositionInEditor(inPosition);
        }

        if (terrain == null)
            return -1;

        var terrainPoint = inPosition;

        terrainPoint.y = terrain.SampleHeight(inPosition);
        
        return terrainPoint.y;
    }
    
            /// <summary>
            /// Maps a terrain-local position to alphamap cell indices. For example, with size.x =
            /// 500, alphamapWidth = 513 and local x = 250, this gives 250 / 500 × 512 = 256.
            /// Callers truncate the result with an int cast, and the y component (normalized
            /// height) is not used by them.
            /// </summary>
            static Vector3 ConvertToSplatMapCoordinate(Vector3 worldPos, Terrain ter)
            {
                Vector3 coord = Vector3.zero;
                coord.x = worldPos.x / ter.terrainData.size.x * (ter.terrainData.alphamapWidth - 1);
                coord.y = worldPos.y / ter.terrainData.size.y;
                coord.z = worldPos.z / ter.terrainData.size.z * (ter.terrainData.alphamapHeight - 1);
                return coord;
            }
            
    #endregion
}
