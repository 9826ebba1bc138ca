using TalneRex.Data;
using UnityEngine;

public interface IInteractable
{
    InteractType InteractType { get; }
    InteractType PickupType => InteractType;
    InteractText ActionText => new InteractText { text = "LID_Interact_" + InteractType };
    object ContextOverride => null;
    Sprite InteractIcon { get; }
    string CanInteract { get; }
    bool IsInteracted { get; set; }
    bool ShowPrompt { get; }
    ItemData Data { get; }
    Transform CacheForm { get; }
    Transform PickupIconLocation { get; }
    bool StartInteract(Player inActivator);
    bool InteractCallback(Player inActivator);

    // Listeners hear when an interactable has reached its end for the player.
    static event System.Action<Player> onWonEnd;
    static void wonEnd(Player inPlayer) => onWonEnd?.Invoke(inPlayer);
}

// The text of an interaction's prompt: a localization ID, formatted with the interaction's context when it has one.
public class InteractText
{
    public string text;

    public string Render(object inContext)
    {
        string localized = Localization.Get(text);
        return inContext == null ? localized : string.Format(localized, inContext);
    }
}
