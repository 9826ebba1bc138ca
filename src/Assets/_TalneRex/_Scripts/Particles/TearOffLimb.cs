using UnityEngine;

// A limb that can be torn off and used as a club: taking it equips the club on the player.
public class TearOffLimb : MonoBehaviour
{
    [Tooltip("Resource path of the club the player equips")]
    public string itemResource;

    public void GetItem()
    {
        Player player = Player.Instance;
        // Without a player or a path nothing happens; the coroutine runs on the player, so it is
        // tied to the player, not this limb.
        if (player != null && !string.IsNullOrEmpty(itemResource))
            player.StartCoroutine(player.EquipWeapon(itemResource, 0f, 0f, true));
    }
}
