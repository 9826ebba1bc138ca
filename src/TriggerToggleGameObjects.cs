/*
 * Activates every listed object when the player enters and deactivates all of them on exit,
 * whatever their earlier state.
 */
using UnityEngine;

public class TriggerToggleGameObjects : TriggerOnlyByPlayer
{
    public GameObject[] gameObjects;

    public override void EnterTriggerAction()
    {
        foreach (var gameObject in gameObjects)
        {
            gameObject.SetActive(true);
        }   
    }

    public override void ExitTriggerAction()
    {
        foreach (var gameObject in gameObjects)
        {
            gameObject.SetActive(false);
        }
    }
}
