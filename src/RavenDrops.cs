using System.Collections.Generic;
using TalneRex.Manager;
using UnityEngine;

// The ravens that come to drop their gifts: each frame, for a player who has the raven pet (a DLC), a raven that has waited
// its spawn time comes near the player; one that has flown away is taken out of the world.
public class RavenDrops
{
    public List<RavenPet> _ravens = new List<RavenPet>();

    public void AddRaven(RavenPet inRaven)
    {
        _ravens.Add(inRaven);
    }

    public void RemoveRaven(RavenPet inRaven)
    {
        _ravens.Remove(inRaven);
        Object.Destroy(inRaven.gameObject);
    }

    public void Update(float inDeltaTime)
    {
        if (!DataManager.Instance.PlayerData.HasRavenPet || !DLCManager.Instance.HasDLC(DLCManager.DLC.RavenPack))
            return;
        for (int i = 0; i < _ravens.Count; i++)
        {
            if (_ravens[i].AbleSpawn(inDeltaTime))
                _ravens[i].SpawnNearPlayer();
        }
    }
}
