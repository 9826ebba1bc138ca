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
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerStay(Collider col)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerExit(Collider col)
    {
    }
}
