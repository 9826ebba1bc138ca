using System;
using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtensions
{
    // Does the action once the seconds have passed in game time; stops with the behaviour.
    public static Coroutine DoTimeScaledWaitForSeconds(this MonoBehaviour inBehaviour, float inSeconds, Action inAction)
    {
        return inBehaviour.StartCoroutine(WaitThenDo(inSeconds, inAction));
    }

    public static IEnumerator WaitThenDo(float inSeconds, Action inAction)
    {
        yield return new WaitForSeconds(inSeconds);
        inAction();
    }
}
