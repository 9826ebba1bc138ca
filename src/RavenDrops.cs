using UnityEngine;

// The ravens that come to drop their gifts: one that has flown away is taken out of the world.
public class RavenDrops
{
    public void RemoveRaven(RavenPet inRaven)
    {
        Object.Destroy(inRaven.gameObject);
    }
}
