/*
 * An actor joins each group at most once, and leaving removes it. The master AI hears only of a
 * first entry into the combat group or a real removal from it.
 */
using System.Collections.Generic;

// The actors that currently target the player: the group around it and those of them that fight, which the master AI counts in combat.
public class ActorManager
{
    public static ActorManager Instance { get; } = new ActorManager();

    public List<Actor> targetGroup = new List<Actor>();
    public List<Actor> combatGroup = new List<Actor>();
    public List<Actor> skirmishMusicGroup = new List<Actor>();

    public bool InCombat { get { return combatGroup.Count > 0; } }
    public void TargetGroupEnter(Actor inActor, bool inCombat, bool inSkirmishMusic)
    {
        if (inActor == null)
            return;
        if (!targetGroup.Contains(inActor))
            targetGroup.Add(inActor);
        if (inCombat && !combatGroup.Contains(inActor))
        {
            combatGroup.Add(inActor);
            // The actor is cast to Character here, so an actor entering combat must be a character
            // or the cast throws.
            MasterAI.Inst.RegisterCombatMonster((Character)inActor, inSkirmishMusic);
        }
        if (inSkirmishMusic && !skirmishMusicGroup.Contains(inActor))
            skirmishMusicGroup.Add(inActor);
    }

    public void TargetGroupLeave(Actor inActor, bool inCombat, bool inSkirmishMusic)
    {
        // A null actor, or one that never entered, leaves every list unchanged.
        targetGroup.Remove(inActor);
        if (inCombat && combatGroup.Remove(inActor))
            MasterAI.Inst.UnregisterCombatMonster((Character)inActor);
        if (inSkirmishMusic)
            skirmishMusicGroup.Remove(inActor);
    }
}
