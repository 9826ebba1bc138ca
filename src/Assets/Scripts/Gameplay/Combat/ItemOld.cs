using UnityEngine;

// An item of the older kind that the player's head turns to look at as it passes; which side of the player it is on.
public class ItemOld : MonoBehaviour
{
    [Tooltip("Where the player looks at on this item")]
    public GameObject lookAt;

    float SideOfPlayer
    {
        get
        {
            Player player = Player.Instance;
            return player != null ? Vector3.Dot(transform.position - player.transform.position, player.transform.right) : 0f;
        }
    }

    public bool IsRightOfPlayer { get { return SideOfPlayer > 0f; } }
    public bool IsLeftOfPlayer { get { return SideOfPlayer < 0f; } }
}
