using System.Runtime.CompilerServices;
using UnityEngine;

public class DamageFollowing : MonoBehaviour
{
    public float damageInterval = 1;
    public float _currentDamageTime = 0;
    public float damageAmount = 5;
    public Player _player;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
    }
}
