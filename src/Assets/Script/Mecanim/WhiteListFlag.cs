using UnityEngine;

// Marks a bone (and what hangs under it) that the ragdoll leaves out of its rigidbodies.
public class WhiteListFlag : MonoBehaviour
{
}
