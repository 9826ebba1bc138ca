using UnityEngine;

// The hook's modifiers, put on the player's root while the hook is held; the debug key takes them off.
public class GrapplingHookModders : MonoBehaviour
{
    // The hook's logic that equips the held item model.
    public GrapplingHookLogic _grabParentRemote;

    public static bool ReturnTrue(bool inValue)
    {
        return inValue;
    }
}
