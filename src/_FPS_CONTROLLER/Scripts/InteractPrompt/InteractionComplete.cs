using UnityEngine;

// Switched on once an interaction (a campfire's rest) has played through.
public class InteractionComplete : MonoBehaviour
{
    public static InteractionComplete instance;

    public void Awake()
    {
        instance = this;
    }
}
