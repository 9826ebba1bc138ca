/*
 * Flocking crow actor. On its OnDeath FSM event it spawns a pooled death particle if one is set,
 * plays its death sound group by name when enabled, and network-instantiates meat near its body.
 * Destroy also removes it from its flock.
 */
using TalneRex.Agent.AI;
using TalneRex.Manager;
using TalneRex.Sound;
using PoolNames;
using UnityEngine;

[System.Obsolete("No longer use",true)]
public class Crow : Actor
{
    public        FlockChild           flockChild;
    public        GameObject           deathParticle;
    public        PoolManagerObj       deathParticlePool;
    public        bool                 playDeathSound;
    public        MasterAudioGroupNames      deathSoundGroup;
    public        GameObject           deathMeat;

    public override void Awake()
    {
        base.Awake();
        
        fsm.EventFSM.AddListener((int)ActorState.OnDeath, null, (afsm) =>
        {
            deathParticlePool?.Spawn(transform.position);

            if (playDeathSound)
            {
                MasterAudioManager.Play(deathSoundGroup.ToString(), transform, null);
            }

            if (deathMeat != null)
            {
                // The meat appears one unit above the crow plus a random unit offset. For example,
                // an offset of (0,-1,0) places it exactly at the crow's position.
                NetworkManager.Instantiate(deathMeat, transform.position + Vector3.up + Random.onUnitSphere, Quaternion.identity);

            }
            
        }, this);

    }

    public override void Destroy()
    {
        base.Destroy();
        
        flockChild.RemoveFromFlock();
    }
}
