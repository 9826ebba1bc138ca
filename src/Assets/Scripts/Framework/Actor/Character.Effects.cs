// The character's named effect controllers, played by its animation states.
public partial class Character
{
    /// <summary>
    /// Linear search that returns the first entry whose name matches exactly. Null entries are
    /// skipped, and the result is null when nothing matches or the list is unset.
    /// </summary>
    public EffectController GetEffectController(string inName)
    {
        if (effectControllers != null)
            foreach (EffectControllerByName byName in effectControllers)
                if (byName != null && byName.name == inName)
                    return byName.effectController;
        return null;
    }

    public void PlayEffectController(string inName)
    {
        // An unknown name does nothing, with no error.
        EffectController controller = GetEffectController(inName);
        if (controller != null)
            controller.Play();
    }

    public void StopEffectController(string inName)
    {
        // As with Play, a missing controller is quietly ignored.
        EffectController controller = GetEffectController(inName);
        if (controller != null)
            controller.Stop();
    }
}
