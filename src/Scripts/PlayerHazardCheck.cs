using UnityEngine;

// On the player's colliders: lets hazards know the player's layer and whether what they hit is the player.
public class PlayerHazardCheck : MonoBehaviour
{
    public int PlayerLayer => gameObject.layer;

    public bool PlayerHitCheck(Collider inOther)
    {
        return inOther != null && inOther.GetComponentInParent<Player>() != null;
    }
}
