using System;

// The action prompt on screen, shown as the action prompt HUD's interact prompt with its text.
public static class ShowHideActionPrompt
{
    // ID 0 hides the prompt.
    public static void ShowPrompt(int inPromptID, string inText = null, Func<UnityEngine.Object> inShownFor = null, InterfaceTRC.KeyType inKey = InterfaceTRC.KeyType.None)
    {
        ActionPromptHUD hud = UIManager.Instance.ActionPromptHUD;
        // On hide the old text is left in place; only a shown prompt takes the new text.
        // inShownFor and inKey are not read.
        if (inPromptID != 0)
            hud.Interact.name = inText;
        hud.Interact.Active = inPromptID != 0;
        hud._needUpdatePrompt = true;
    }
}

public static class Interactable
{
    // The text ID of an interaction's prompt; a negative type is the interaction of no particular type.
    public static string GetInteractString(int inInteractType)
    {
        // An undefined type appends its number instead of a name.
        return inInteractType < 0 ? "LID_Interact" : "LID_Interact_" + (InteractType)inInteractType;
    }
}

public static class InterfaceTRC
{
    // The keys that prompts ask for.
    public enum KeyType
    {
        None,
        POI_Enter
    }
}
