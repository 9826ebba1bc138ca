using UnityEngine;

// Whether the graphics device can render to the half-float textures that the snow displacement uses.
public class RenderTextureSupportComputeShader
{
    public bool supportsHDRTextures;

    public void CheckHDRSupport()
    {
        supportsHDRTextures = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.RGHalf);
    }
}
