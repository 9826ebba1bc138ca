// Stand-in for UnityEngine.XR (XRSettings) and UnityEngine.SocialPlatforms, which the game only imports.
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
