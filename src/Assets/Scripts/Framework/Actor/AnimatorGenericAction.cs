using System.Collections.Generic;
using UnityEngine;

// The animator's generic action: its integer parameter holds the index of the action being played.
public static class AnimatorGenericAction
{
    public static readonly int KeyActionInteger = Animator.StringToHash("ActionInteger");

    // The action of each index, with its settings where the game registered them.
    public class ActionTable
    {
        public Dictionary<int, AnimatorAction> _actions = new Dictionary<int, AnimatorAction>();

        public AnimatorAction this[int inIndex]
        {
            get { return _actions.TryGetValue(inIndex, out AnimatorAction action) ? action : new AnimatorAction(inIndex); }
            set { _actions[inIndex] = value; }
        }
    }

    public static readonly ActionTable HashToAction = new ActionTable();
}
