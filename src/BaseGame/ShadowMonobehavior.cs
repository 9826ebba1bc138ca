using UnityEngine;

// An object the grappling hook can pick up and pull to the player.
public class ShadowMonobehavior : MonoBehaviour
{
}
