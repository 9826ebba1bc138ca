// Stand-in for UnityEngine.SystemInfo: there is no graphics device, so no render texture format is supported.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => false;
    }
}
