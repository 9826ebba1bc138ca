// Stand-in for UnityEngine: Terrain, TerrainData (heights and alphamaps are kept in arrays; nothing is drawn).
using System.Linq;

namespace UnityEngine
{
    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
        public static Terrain activeTerrain => activeTerrains.FirstOrDefault();
        public static Terrain[] activeTerrains => FindObjectsOfType<Terrain>().Where(t => t.enabled).ToArray();
        public Vector3 GetPosition() => transform.position;

        // Height at a world position, relative to the terrain's own position.
        public float SampleHeight(Vector3 worldPosition)
        {
            if (terrainData == null) return 0f;
            var p = worldPosition - GetPosition(); var s = terrainData.size;
            return terrainData.GetInterpolatedHeight(s.x > 0f ? p.x / s.x : 0f, s.z > 0f ? p.z / s.z : 0f);
        }
    }

    public sealed class TerrainData : Object
    {
        int hres = 33, ares = 32;
        float[,] heights = new float[33, 33];
        float[,,] alpha = new float[32, 32, 0];
        RenderTexture holes;

        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
        public Bounds bounds => new Bounds(size * 0.5f, size);

        public int heightmapResolution
        {
            get => hres;
            // The value is only clamped here, while Unity also sets it to a power of two plus one.
            set { hres = Mathf.Clamp(value, 33, 4097); heights = new float[hres, hres]; holes = null; }
        }

        // Heights are normalized (0..1 of size.y), indexed [y, x] as in Unity.
        public void SetHeights(int xBase, int yBase, float[,] h)
        {
            for (int j = 0; j < h.GetLength(0); j++)
                for (int i = 0; i < h.GetLength(1); i++) heights[yBase + j, xBase + i] = Mathf.Clamp01(h[j, i]);
        }

        public float GetInterpolatedHeight(float x, float y)
        {
            float fx = Mathf.Clamp01(x) * (hres - 1), fy = Mathf.Clamp01(y) * (hres - 1);
            int x0 = Mathf.Min((int)fx, hres - 2), y0 = Mathf.Min((int)fy, hres - 2);
            float tx = fx - x0, ty = fy - y0;
            float a = Mathf.Lerp(heights[y0, x0], heights[y0, x0 + 1], tx), b = Mathf.Lerp(heights[y0 + 1, x0], heights[y0 + 1, x0 + 1], tx);
            return Mathf.Lerp(a, b, ty) * size.y;
        }

        public int alphamapResolution
        {
            get => ares;
            set { ares = Mathf.Clamp(value, 16, 2048); alpha = new float[ares, ares, alphamapLayers]; }
        }
        public int alphamapWidth => ares;
        public int alphamapHeight => ares;
        public int alphamapLayers => alpha.GetLength(2);

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || width < 0 || height < 0 || x + width > ares || y + height > ares) throw new System.ArgumentException("Invalid argument for GetAlphamaps");
            var r = new float[height, width, alphamapLayers];
            for (int j = 0; j < height; j++) for (int i = 0; i < width; i++) for (int k = 0; k < alphamapLayers; k++) r[j, i, k] = alpha[y + j, x + i, k];
            return r;
        }

        // The third dimension sets how many layers the alphamaps hold.
        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            int layers = map.GetLength(2);
            if (layers != alphamapLayers) alpha = new float[ares, ares, layers];
            for (int j = 0; j < map.GetLength(0); j++) for (int i = 0; i < map.GetLength(1); i++) for (int k = 0; k < layers; k++) alpha[y + j, x + i, k] = map[j, i, k];
        }

        public RenderTexture holesTexture => holes ??= new RenderTexture(hres - 1, hres - 1, 0);
    }
}
