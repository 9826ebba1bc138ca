using UnityEngine;
using MEC;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TalneRex.Data;

/// <summary>
/// Add to bow. Use to destroy any hits whent the arrow is colliding with a trigger box.
/// </summary>
public class ArrowHitEffectTrigger : MonoBehaviour
{
    public List<GameObject> deactiveList;
    public bool destroyArrrow = false;
    public bool matchLocationRotation = false;
    public Transform particleLocation;
    public ParticleSystem spawnParticle;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerEnter(Collider col)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Reset()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DeactiveAndPlayParticle(Collider col)
    {
    }
}
