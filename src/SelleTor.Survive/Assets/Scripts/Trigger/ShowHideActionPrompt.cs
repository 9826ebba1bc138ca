using System;

// The action prompt on screen: its ID (0 when none shows), its text, the key it asks for, and what it is shown for.
public static class ShowHideActionPrompt
{
    public static int _promptID;
    public static string _text;
    public static Func<UnityEngine.Object> _shownFor;
    public static InterfaceTRC.KeyType _key;

    // ID 0 hides the prompt.
    public static void ShowPrompt(int inPromptID, string inText = null, Func<UnityEngine.Object> inShownFor = null, InterfaceTRC.KeyType inKey = InterfaceTRC.KeyType.None)
    {
        _promptID = inPromptID;
        _text = inPromptID == 0 ? null : inText;
        _shownFor = inPromptID == 0 ? null : inShownFor;
        _key = inPromptID == 0 ? InterfaceTRC.KeyType.None : inKey;
    }
}

public static class Interactable
{
    // The text ID of an interaction's prompt; a negative type is the interaction of no particular type.
    public static string GetInteractString(int inInteractType)
    {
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
