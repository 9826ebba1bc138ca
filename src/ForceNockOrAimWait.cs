/*
 * Caches Player.Instance in Start. Execute copies the player's _waitToRelease into its _curTime,
 * so Start must run first.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
public class ForceNockOrAimWait : MonoBehaviour
{
    public Player _player;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        _player = Player.Instance;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute()
    {
        _player._curTime = _player._waitToRelease;
    }
}
