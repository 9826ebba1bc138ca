using DarkTonic.MasterAudio;
using UnityEngine;

public enum EventAction
{
    PlaySound
}

// Named game events: a sound event plays the sound of that name at the object it is posted for.
public class EventManager
{
    public static readonly EventManager Instance = new EventManager();

    public void PostEvent(string inEventName, EventAction inAction, object inData, GameObject inGameObject)
    {
        if (inAction == EventAction.PlaySound)
            MasterAudio.PlaySound3DAtTransform(inEventName, inGameObject.transform);
    }
}
