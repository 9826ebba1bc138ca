// Stand-in for UnityEngine: Texture, Texture2D (pixels stored), RenderTexture, Sprite, Font, TextMesh and texture enums.
using System;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, R8 = 63, RG16 = 62 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGB64 = 10, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16, ARGBInt = 17, RGInt = 18, RInt = 19, BGRA32 = 20, RGB111110Float = 22, RG32 = 23, RGBAUShort = 24, RG16 = 25, R16 = 28 }
    public enum RenderTextureReadWrite { Default, Linear, sRGB }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum VRTextureUsage { None, OneEye, TwoEyes, DeviceSpecific }

    public class Texture : Object
    {
        internal Color[] pixels;
        internal int w, h;
        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get => wrapModeU; set { wrapModeU = wrapModeV = wrapModeW = value; } }
        public TextureWrapMode wrapModeU { get; set; }
        public TextureWrapMode wrapModeV { get; set; }
        public TextureWrapMode wrapModeW { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public virtual TextureDimension dimension { get; set; } = TextureDimension.Tex2D;

        internal Color[] Pix() => pixels ??= new Color[Math.Max(0, w * h)];
        int Wrap(int i, int n, TextureWrapMode m) => n <= 0 ? 0 : m == TextureWrapMode.Clamp ? Mathf.Clamp(i, 0, n - 1) : ((i % n) + n) % n;
        internal Color Pixel(int x, int y) => w * h == 0 ? default : Pix()[Wrap(y, h, wrapModeV) * w + Wrap(x, w, wrapModeU)];
        internal void CopyPixelsFrom(Texture src)
        {
            if (src == null || src.pixels == null) { pixels = null; return; }
            var p = Pix();
            for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) p[y * w + x] = src.Pixel(x * src.w / Math.Max(1, w), y * src.h / Math.Max(1, h));
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        /// <summary>
        /// mipChain and linear are ignored, and no mip levels exist for this texture.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) { w = width; h = height; format = textureFormat; }
        public TextureFormat format { get; private set; }

        public Color GetPixel(int x, int y) => Pixel(x, y);
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) Pix()[y * w + x] = color; }
        public Color[] GetPixels() => (Color[])Pix().Clone();
        public void SetPixels(Color[] colors) { if (colors.Length < w * h) throw new ArgumentException("Array size must be at least width*height"); Array.Copy(colors, Pix(), w * h); }
        public Color32[] GetPixels32() => Array.ConvertAll(Pix(), c => (Color32)c);
        public void SetPixels32(Color32[] colors) => SetPixels(Array.ConvertAll(colors, c => (Color)c));
        /// <summary>
        /// Does nothing here, because reads come straight from the stored pixel array. In Unity,
        /// this call uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

        // Reads 8-bit channels in the texture's byte order (ARGB32, RGBA32, BGRA32, RGB24, R8/Alpha8).
        public void LoadRawTextureData(byte[] data)
        {
            string order = format switch { TextureFormat.ARGB32 => "argb", TextureFormat.BGRA32 => "bgra", TextureFormat.RGB24 => "rgb", TextureFormat.R8 => "r", TextureFormat.Alpha8 => "a", _ => "rgba" };
            int n = order.Length;
            if (data == null || data.Length < w * h * n) throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
            var p = Pix();
            for (int i = 0; i < w * h; i++)
            {
                var c = new Color(0f, 0f, 0f, 1f);
                for (int k = 0; k < n; k++) { float v = data[i * n + k] / 255f; switch (order[k]) { case 'r': c.r = v; break; case 'g': c.g = v; break; case 'b': c.b = v; break; default: c.a = v; break; } }
                p[i] = c;
            }
        }
        public byte[] GetRawTextureData()
        {
            // Always gives four bytes per pixel, in RGBA order unless the format is ARGB32. RGB24,
            // R8, Alpha8, BGRA32 and the float formats therefore do not get their own layout,
            // unlike in Unity.
            var p = Pix(); var r = new byte[p.Length * 4];
            bool argb = format == TextureFormat.ARGB32;
            for (int i = 0; i < p.Length; i++)
            {
                Color32 c = p[i];
                if (argb) { r[i * 4] = c.a; r[i * 4 + 1] = c.r; r[i * 4 + 2] = c.g; r[i * 4 + 3] = c.b; }
                else { r[i * 4] = c.r; r[i * 4 + 1] = c.g; r[i * 4 + 2] = c.b; r[i * 4 + 3] = c.a; }
            }
            return r;
        }

        // Copies from RenderTexture.active (what was blitted into it; nothing is drawn).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var src = RenderTexture.active;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                    SetPixel(destX + i, destY + j, src != null && src.pixels != null ? src.Pixel((int)source.x + i, (int)source.y + j) : Color.black);
        }
    }

    public class RenderTexture : Texture
    {
        static RenderTexture() => EngineLoop.AddReset(() => active = null);
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) { w = width; h = height; this.depth = depth; this.format = format; }
        public RenderTexture(RenderTexture textureToCopy) : this(textureToCopy.width, textureToCopy.height, textureToCopy.depth, textureToCopy.format) { }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public GraphicsFormat depthStencilFormat { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool autoGenerateMips { get; set; } = true;
        public bool bindTextureMS { get; set; }
        public bool enableRandomWrite { get; set; }
        public int volumeDepth { get; set; } = 1;
        public VRTextureUsage vrUsage { get; set; }
        bool created;
        /// <summary>
        /// Only sets a flag, and no GPU memory is allocated.
        /// </summary>
        public bool Create() => created = true;
        public bool IsCreated() => created;
        public void Release() { created = false; pixels = null; }

        /// <summary>
        /// Each call makes a new texture, unlike Unity, which reuses released temporaries from a
        /// pool. ReleaseTemporary destroys the texture instead of returning it to a pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default, int antiAliasing = 1) =>
            new RenderTexture(width, height, depthBuffer, format, readWrite) { antiAliasing = antiAliasing };
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) { temp.Release(); Destroy(temp); } }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public int fontSize { get; set; }
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public int fontSize;
        public Color color = Color.white;
        public float characterSize = 1f, lineSpacing = 1f;
        public TextAnchor anchor;
    }
}

namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat { None = 0, R8_SRGB = 1, R8G8B8A8_SRGB = 8, R8G8B8A8_UNorm = 4, R16_UNorm = 21, R16_SFloat = 45, R16G16_SFloat = 46, R32_SFloat = 49, D16_UNorm = 90, D24_UNorm_S8_UInt = 92, D32_SFloat = 93 }
}
