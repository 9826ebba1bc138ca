using TalneRex.AI;
using UnityEngine;

// The world's globals: its singletons, the fight of its boss and the state machine its units go through.
public static partial class WorldGlobal
{
    public static readonly WorldStateMachine stateMachine = new WorldStateMachine();

    public static BossFightSingleton bossGlobal => Object.FindObjectOfType<BossFightSingleton>();

    public static T FindGlobalStatic<T>() where T : class, new()
    {
        return SingletonManager.Get<T>();
    }

    // A transform of the world by its name; inactive ones too when asked.
    public static Transform FindTransform(string inName, bool inIncludeInactive)
    {
        foreach (Transform found in Object.FindObjectsOfType<Transform>(inIncludeInactive))
        {
            if (found.name == inName)
                return found;
        }
        return null;
    }
}

// The states of the world's units are their animators' states: a transition is taken by its trigger.
public class WorldStateMachine
{
    public void TriggerTransition(Character inUnit, string inTransition)
    {
        if (inUnit != null && inUnit.Animator != null)
            inUnit.Animator.SetTrigger(inTransition);
    }
}
