/*
 * Damages the player while the player is inside, using a flag that a coroutine re-arms after each
 * interval. Enter arms the flag, each hit on stay clears it and starts the wait, and exit stops
 * the wait and disarms it. Re-entering arms the flag again at once, so a hit can come sooner than
 * one interval after the previous one.
 */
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
        if (Player.IsAncestor(col.transform))
        {
            _player = Player.Instance;
            _doDamage = true;
        }
    }

    // While the player stays inside it is hurt once per damage interval.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerStay(Collider col)
    {
        if (_doDamage && _player != null && Player.IsAncestor(col.transform) && !_player.IsDead)
        {
            _doDamage = false;
            _player.AffectHealth(-damageAmount, col.transform.position, transform.eulerAngles, col.transform);
            StartCoroutine(WaitForNextDamage());
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerExit(Collider col)
    {
        if (Player.IsAncestor(col.transform))
        {
            StopAllCoroutines();
            _player = null;
            _doDamage = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator WaitForNextDamage()
    {
        yield return new WaitForSeconds(damageInterval);
        // Re-arms only while the player reference is still set.
        _doDamage = _player != null;
    }
}
