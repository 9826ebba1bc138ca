using UnityEngine;

// The trigger side of an area: its index in AreaTriggerPlayer.triggerAreas, its name, whether it is on, and the objects that show it.
public partial class CollisionArea
{
    public int triggerAreaIndex;
    public string triggerName;
    /// <summary>
    /// New areas start enabled.
    /// </summary>
    public bool enabled = true;
    public Behaviour outline;
    public GameObject glow;
    public GameObject cGlow;
}
