/*
 * Applies a boss skin, then pushes that skin's references into scene components: its climb
 * collider into each listed trigger's ignore list, and its area trigger into each listed mesh
 * collision.
 */
using UnityEngine;

public class BossSkinSwapper : SkinSwapper
{
    [Tooltip("Some bosses add their own climb mesh to the ignore colliders of TriggerPlayer, only add TriggerPlayers that need climbmesh ignored.")]
    public TriggerPlayer[] triggerPlayers;
    [Tooltip("These MeshCollision need to link AreaTriggerPlayer from the skin")]
    public MeshCollision[] linkAreaTriggerPlayer;

    public BossSkin CurrentBossSkin
    {
        get
        {
            // The direct cast throws if the applied skin is not a BossSkin.
            return (BossSkin)AppliedSkin;
        }
    }


    public override bool ApplySkin()
    {
        // Returns before touching any trigger, so no links change when the base swap fails.
        if (base.ApplySkin() == false)
            return false;

        for(int i = 0; i < triggerPlayers.Length; i ++)
        {
            if (CurrentBossSkin.ignoreClimbMeshCollider)
                triggerPlayers[i].AddToIgnore(CurrentBossSkin.ignoreClimbMeshCollider);
            else
                triggerPlayers[i].RemoveIgnoreCollider(CurrentBossSkin.ignoreClimbMeshCollider);
        }
        
        for (int i = 0; i < linkAreaTriggerPlayer.Length; i++)
        {
            if (CurrentBossSkin.AreaTriggerPlayer != null)
                linkAreaTriggerPlayer[i].AreaTriggerPlayer = CurrentBossSkin.AreaTriggerPlayer;
        }

        return true;
    }
}
