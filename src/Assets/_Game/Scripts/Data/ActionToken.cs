using System.Collections.Generic;
using UnityEngine;

namespace TalneRex.Data
{
    public enum ActionType
    {
        Instant,
        Melee,
        Range,
        GrapplingHook,
        Outfit,
        EquipMelee,
        EquipRange,
        EquipGrapplingHook,
        EquipOutfit
    }

    // An action the player is busy with, for a while: a unique one keeps another of its kind from starting.
    public class ActionToken
    {
        public object owner;
        public ActionType type;
        public float endTime;
        public bool trackable;
        public bool unique;
        public bool interruptible;

        public ActionToken(object inOwner, ActionType inType, float inDuration, bool inTrackable = true, bool inUnique = false, bool inInterruptible = true)
        {
            owner = inOwner;
            type = inType;
            endTime = Time.time + inDuration;
            trackable = inTrackable;
            unique = inUnique;
            interruptible = inInterruptible;
        }
    }

    // The actions an actor is busy with.
    public class ActorView
    {
        public List<ActionToken> _tokens = new List<ActionToken>();

        // Runs the action unless a unique token of one of the given kinds is still held; the given tokens are then held.
        public bool TryAction(ActionType inType, HashSet<ActionToken> inTokens, System.Action inAction)
        {
            _tokens.RemoveAll(x => x.endTime <= Time.time);
            if (inTokens != null)
                foreach (ActionToken token in inTokens)
                    if (_tokens.Exists(x => x.unique && x.type == token.type))
                        return false;
            if (inTokens != null)
                _tokens.AddRange(inTokens);
            inAction?.Invoke();
            return true;
        }

        // Lets the tokens go.
        public void ActionToken(HashSet<ActionToken> inTokens)
        {
            _tokens.RemoveAll(x => inTokens.Contains(x));
        }
    }
}
