// Stand-in for UnityEngine.Rendering: AsyncGPUReadbackRequest (the game only names it as a callback's parameter).
namespace UnityEngine.Rendering
{
    public struct AsyncGPUReadbackRequest { }
}
