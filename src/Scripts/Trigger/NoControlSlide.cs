using UnityEngine;

// The slide the player has no control over; the water manager is told when the player leaves the water while it is on.
public class NoControlSlide : MonoBehaviour
{
}
