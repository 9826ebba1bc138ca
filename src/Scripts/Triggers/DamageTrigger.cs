using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class DamageTrigger : MonoBehaviour
{
    public float damageInterval = 1;
    public float damageAmount = 5;
    public Player _player;
    public bool _doDamage;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerEnter(Collider col)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerStay(Collider col)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerExit(Collider col)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator WaitForNextDamage()
    {
        yield break;
    }
}
