using UnityEngine;

// What the world's triggers may do: whether the level's triggers are unlocked, and how fast continuity follows the ground.
public class WorldEnableTrigger : MonoBehaviour
{
    public static WorldEnableTrigger Inst => SingletonManager.Get<WorldEnableTrigger>();

    public bool unlockLevelTrigger = true;
    public float lerpContinuityPerGround;
}
