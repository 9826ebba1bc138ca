// Stand-in for SECTR (Core and Stream): sectors, chunks and region loaders keep their index and load state; nothing is streamed from disk.
using UnityEngine;

public class SECTR_Sector : MonoBehaviour { public int SectorIndex; }

public class SECTR_Chunk : MonoBehaviour
{
    public enum LoadState { Unloaded, Loading, Loaded, Unloading }
    public static readonly SECTR_Chunk Invalid = null;
}

public class SECTR_RegionLoader : MonoBehaviour
{
    public bool IsRegionLoaded { get; private set; }
    public void LoadRegion() => IsRegionLoaded = true;
    public void DetachRegion() => IsRegionLoaded = false;
}
