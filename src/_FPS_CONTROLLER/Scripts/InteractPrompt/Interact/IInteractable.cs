using TalneRex.Data;
using UnityEngine;

public interface IInteractable
{
    InteractType InteractType { get; }
    InteractType PickupType => InteractType;
    Sprite InteractIcon { get; }
    string CanInteract { get; }
    bool IsInteracted { get; set; }
    bool ShowPrompt { get; }
    ItemData Data { get; }
    Transform CacheForm { get; }
    Transform PickupIconLocation { get; }
    bool StartInteract(Player inActivator);
    bool InteractCallback(Player inActivator);
}
