using System.Collections.Generic;
using TalneRex.Data;

// What the player's data asks of the player: the actions it is busy with, its state attributes and the craft material prompts.
public partial class Player
{
    public ActorView _view;
    public ActorView View => _view ?? (_view = new ActorView());

    public Dictionary<ActionAttributeType, StateAttribute> _stateAttributes = new Dictionary<ActionAttributeType, StateAttribute>();

    public StateAttribute FindStateAttribute(ActionAttributeType inType)
    {
        if (!_stateAttributes.TryGetValue(inType, out StateAttribute attribute))
            _stateAttributes[inType] = attribute = new StateAttribute();
        return attribute;
    }

    public string CraftMaterialBackpackInfo = "Backpack";
    public string CraftMaterialManagerInfo = "Manager";

    // How many of each craft material the prompts have counted.
    public Dictionary<string, int> _craftItemIncrements = new Dictionary<string, int>();

    public void OnIncrementCraftItem(ItemPrompt.PromptEvent inEvent, string inID, int inCount)
    {
        _craftItemIncrements.TryGetValue(inID, out int count);
        _craftItemIncrements[inID] = count + inCount;
        ItemPromptContent.Instance.ShowItemPromptForDuration(inID);
    }
}

public enum ActionAttributeType
{
    Mana
}

public class StateAttribute
{
    public float Value;
    public float MaxValue;

    public void ZeroMana()
    {
        Value = 0f;
    }
}
