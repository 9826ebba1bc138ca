// Stand-in for UnityEngine: Graphics (draw calls are no-ops; plain blits copy pixels) and UnityEngine.Rendering.CommandBuffer.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { if (dest != null) dest.CopyPixelsFrom(source); }
        /// <summary>
        /// This overload does nothing in this stub and leaves dest unchanged, while Unity renders
        /// source through the material's pass into dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
        public static void Blit(Texture source, Material mat, int pass = -1) { }
        public static void ExecuteCommandBuffer(CommandBuffer buffer) => buffer?.Execute();
        /// <summary>
        /// Draws nothing in this stub, while Unity queues the mesh to be rendered this frame.
        /// </summary>
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera = null, int submeshIndex = 0, MaterialPropertyBlock properties = null, bool castShadows = true, bool receiveShadows = true) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera = null, int submeshIndex = 0, MaterialPropertyBlock properties = null) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum CameraEvent { BeforeDepthTexture, AfterDepthTexture, BeforeDepthNormalsTexture, AfterDepthNormalsTexture, BeforeGBuffer, AfterGBuffer, BeforeLighting, AfterLighting, BeforeFinalPass, AfterFinalPass, BeforeForwardOpaque, AfterForwardOpaque, BeforeImageEffectsOpaque, AfterImageEffectsOpaque, BeforeSkybox, AfterSkybox, BeforeForwardAlpha, AfterForwardAlpha, BeforeImageEffects, AfterImageEffects, AfterEverything, BeforeReflections, AfterReflections, BeforeHaloAndLensFlares, AfterHaloAndLensFlares }
    public enum BuiltinRenderTextureType { PropertyName = -4, RenderTexture = -2, None = 0, CurrentActive = 1, CameraTarget = 2, Depth = 3 }
    public enum BlendMode { Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha }
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
    public enum TextureDimension { Unknown = -1, None = 0, Any = 1, Tex2D = 2, Tex3D = 3, Cube = 4, Tex2DArray = 5, CubeArray = 6 }

    public struct RenderTargetIdentifier
    {
        internal RenderTexture rt; internal int id; internal BuiltinRenderTextureType type;
        public RenderTargetIdentifier(BuiltinRenderTextureType type) { this.type = type; rt = null; id = 0; }
        public RenderTargetIdentifier(int nameID) { type = BuiltinRenderTextureType.PropertyName; id = nameID; rt = null; }
        public RenderTargetIdentifier(string name) : this(Shader.PropertyToID(name)) { }
        public RenderTargetIdentifier(Texture tex) { rt = tex as RenderTexture; type = BuiltinRenderTextureType.RenderTexture; id = 0; }
        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) => new RenderTargetIdentifier(type);
        public static implicit operator RenderTargetIdentifier(int nameID) => new RenderTargetIdentifier(nameID);
        public static implicit operator RenderTargetIdentifier(string name) => new RenderTargetIdentifier(name);
        public static implicit operator RenderTargetIdentifier(Texture tex) => new RenderTargetIdentifier(tex);
    }

    // Records its commands; executing it applies the ones with an effect the stand-in can show
    // (global shader values, render target, plain blits). Drawing is a no-op.
    public class CommandBuffer
    {
        readonly List<Action> commands = new List<Action>();
        public string name { get; set; } = "";
        internal void Execute() { foreach (var c in commands.ToArray()) c(); }
        void Add(Action a) => commands.Add(a);

        public void Clear() => commands.Clear();
        public void Release() => Clear();
        public void SetGlobalFloat(string name, float value) => Add(() => Shader.SetGlobalFloat(name, value));
        public void SetGlobalFloat(int id, float value) => Add(() => Shader.SetGlobalFloat(id, value));
        public void SetGlobalVector(string name, Vector4 value) => Add(() => Shader.SetGlobalVector(name, value));
        public void SetGlobalVector(int id, Vector4 value) => Add(() => Shader.SetGlobalVector(id, value));
        public void SetGlobalMatrix(string name, Matrix4x4 value) => Add(() => Shader.SetGlobalMatrix(name, value));
        public void SetGlobalMatrix(int id, Matrix4x4 value) => Add(() => Shader.SetGlobalMatrix(id, value));
        public void SetGlobalTexture(string name, RenderTargetIdentifier value) => Add(() => Shader.SetGlobalTexture(name, value.rt));
        public void SetGlobalTexture(int id, RenderTargetIdentifier value) => Add(() => Shader.SetGlobalTexture(id, value.rt));
        /// <summary>
        /// A target given by built-in type or name id carries no texture here, so this sets
        /// RenderTexture.active to null, while Unity binds the named or built-in target. The
        /// texture setters above store null for such targets in the same way.
        /// </summary>
        public void SetRenderTarget(RenderTargetIdentifier rt) => Add(() => RenderTexture.active = rt.rt);
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) => Add(() => { if (dest.rt != null) dest.rt.CopyPixelsFrom(source.rt); });
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) { }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat, int pass) { }
        public void Blit(Texture source, RenderTargetIdentifier dest) => Blit((RenderTargetIdentifier)source, dest);
        public void Blit(Texture source, RenderTargetIdentifier dest, Material mat, int pass = -1) { }
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex = 0, int shaderPass = -1) { }
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex = 0, int shaderPass = -1, MaterialPropertyBlock properties = null) { }
        /// <summary>
        /// Allocates nothing in this stub, so nameID never names a texture, while Unity creates a
        /// temporary render texture under that id.
        /// </summary>
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer = 0, FilterMode filter = FilterMode.Point, RenderTextureFormat format = RenderTextureFormat.Default) { }
        public void ReleaseTemporaryRT(int nameID) { }
    }
}
