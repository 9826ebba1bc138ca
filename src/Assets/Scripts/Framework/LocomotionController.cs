using UnityEngine;

// Switches between a character's ways of moving; the one in use is the active component.
public class LocomotionController : MonoBehaviour
{
    public MonoBehaviour ActiveComponent;
}
