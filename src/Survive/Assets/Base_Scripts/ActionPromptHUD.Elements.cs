/*
 * Keeps a list of the callers that hid the action icons, so the icons come back only when the last
 * of them lets go; the reset switches off every named prompt and icon and marks the prompts for a
 * rebuild.
 */
using System.Collections.Generic;

// Actions that take the screen (an inventory action's cameras) hide the prompts while they run, and clear them when done.
public partial class ActionPromptHUD
{
    /// <summary>
    /// A caller is listed at most once, so two DisableElements calls from one caller need only one
    /// EnableElements call.
    /// </summary>
    public List<object> _disabledBy = new List<object>();

    public void DisableElements(object inBy)
    {
        if (!_disabledBy.Contains(inBy))
            _disabledBy.Add(inBy);
        if (actionIconContent != null)
            actionIconContent.gameObject.SetActive(false);
    }

    public void EnableElements(object inBy)
    {
        _disabledBy.Remove(inBy);
        // Enabling from an object that never disabled the icons still shows them if the list is
        // empty.
        if (_disabledBy.Count == 0 && actionIconContent != null)
            actionIconContent.gameObject.SetActive(true);
    }

    public void ClearAllPromptHUD()
    {
        foreach (ActionPrompt prompt in new[] { RangeAttack, HoldOn, HoldOnNoTap, Release, Cancel, ClimbJumpBack, SailClothDrop, PullSwitchAttack, Engage, Stand, Interact, SailCloth, ClimbJump, Climb, UnEquip })
        {
            if (prompt != null)
                prompt.Active = false;
        }
        foreach (ActionPromptIcon icon in _actionPrompts)
            icon.gameObject.SetActive(false);
        _needUpdatePrompt = true;
    }
}
