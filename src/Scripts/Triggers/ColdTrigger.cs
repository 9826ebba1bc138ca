/*
 * Raises the player's cold stat while the player is inside this trigger. Enter caches the player
 * instance, and each stay step adds coldIncreaseBySecond times a global multiplier times the step
 * time. Exit clears the cache, and a dead player gains no cold.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class ColdTrigger : MonoBehaviour
{
    public float coldIncreaseBySecond;
    public Player _player;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerEnter(Collider col)
    {
        if (Player.IsAncestor(col.transform))
        {
            _player = Player.Instance;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerStay(Collider col)
    {
        if (_player != null && Player.IsAncestor(col.transform) && !_player.IsDead)
        {
            _player.stats.Cold += coldIncreaseBySecond * SyntaxHolder.coldIncreaseMultiplier * Time.deltaTime;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerExit(Collider col)
    {
        if (Player.IsAncestor(col.transform))
        {
            _player = null;
        }
    }
}
