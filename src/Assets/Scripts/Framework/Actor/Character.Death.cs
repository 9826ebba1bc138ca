using UnityEngine;

// Hiding a character at the end of its death sequence.
public partial class Character
{
    [Tooltip("The character runs the warlord's own state machine, which plays its death without the death-material states")]
    public bool WarlordStateMachine;

    // Hides the character's own meshes.
    public void DisableRenderers()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
            if (r is SkinnedMeshRenderer)
                r.enabled = false;
    }

    // Hides what is attached to the character: pull switches, grappling spots and other child objects.
    public void DisableChildRenderers()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
            if (!(r is SkinnedMeshRenderer))
                r.enabled = false;
    }
}
