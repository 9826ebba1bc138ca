using UnityEngine;

// A destructible object that a parasite lives on: it blows apart when its parasite dies.
public class DestructibleParasite : DestructibleObject
{
    public void DestructibleDestruction()
    {
        ActivateDestructibleObjectExplosion(transform.position, Vector3.up);
    }
}
