/*
 * Damages the player from Update wherever the player is, finding the player lazily and pausing
 * while it is missing or dead.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class DamageFollowing : MonoBehaviour
{
    public float damageInterval = 1;
    public float _currentDamageTime = 0;
    public float damageAmount = 5;
    public Player _player;

    // Hurts the player once per damage interval for as long as this is on.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (_player == null)
            _player = Player.Instance;
        if (_player == null || _player.IsDead)
            return;
        _currentDamageTime += Time.deltaTime;
        if (_currentDamageTime >= damageInterval)
        {
            // Subtracting keeps the leftover: with an interval of 1, a frame that reaches 1.2
            // means the next hit comes 0.8 seconds later.
            _currentDamageTime -= damageInterval;
            _player.AffectHealth(-damageAmount, _player.transform.position, transform.eulerAngles);
        }
    }
}
