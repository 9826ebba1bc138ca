// Stand-in for UnityEngine.XR and UnityEngine.SocialPlatforms: XRSettings, and the namespaces that the game only imports.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled { get; set; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { bool authenticated { get; } }
}
