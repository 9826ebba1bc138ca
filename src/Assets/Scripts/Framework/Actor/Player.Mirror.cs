using TalneRex.World;
using UnityEngine;

// The player on mirror light bridges (GameMain.Reload puts the player back on the bridge of the nearest respawn point).
public partial class Player
{
    /// <summary>
    /// Public, so it is serialized and set per player in the inspector, like mirrorDetector below.
    /// </summary>
    [Tooltip("Its right is the side the player enters a bridge from when respawned")]
    public Transform launchOrientation;
    public MirrorDetector mirrorDetector;
}
