/*
 * Slows Player.Instance while a collider accepted by Player.IsAncestor is inside the trigger; the
 * cached _player marks that the slow is applied, so enter and stay apply it once and exit undoes
 * it.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Slow the characters while they are in this trigger
/// </summary>
public class SlowTrigger : MonoBehaviour
{
    [Range(0, 1)]
    public float slowAmount;
    public Player _player;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerEnter(Collider col)
    {
        // A second accepted collider entering skips ApplyModifiers while _player is set.
        if (_player == null && Player.IsAncestor(col.transform))
        {
            _player = Player.Instance;
            _player.moveSettings.ApplyModifiers(slowAmount, false);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerStay(Collider col)
    {
        if (_player == null && Player.IsAncestor(col.transform))
        {
            OnTriggerEnter(col);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerExit(Collider col)
    {
        if (_player != null && Player.IsAncestor(col.transform))
        {
            // Mirrors the entry call with the same slowAmount, passing true instead of false.
            _player.moveSettings.ApplyModifiers(slowAmount, true);
            _player = null;
        }
    }
}
