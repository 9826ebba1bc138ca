using System;
using Object = UnityEngine.Object;

namespace TalneRex.Data
{
    /// <summary>
    /// A request to load the asset at a path; onLoadingComplete gets the asset, or null when it is missing.
    /// </summary>
    public class LoadRequest
    {
        public string path;
        public event Action<Object> onLoadingComplete;

        public LoadRequest(string inPath)
        {
            path = inPath;
        }

        public void Complete(Object inAsset)
        {
            onLoadingComplete?.Invoke(inAsset);
        }
    }
}
