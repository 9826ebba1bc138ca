/*
 * Load stages of a streamed resource, from Init through Loaded.
 */
namespace TalneRex.Streaming
{
    public enum ResourceStatus
    {
        Init,
        UnLoaded,
        Loading,
        Loaded
    }
}
