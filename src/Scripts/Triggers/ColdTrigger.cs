using System.Runtime.CompilerServices;
using UnityEngine;

public class ColdTrigger : MonoBehaviour
{
    public float coldIncreaseBySecond;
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
