/*
 * Each DoEnable call measures the distance to Player.Instance once, then activates every listed
 * object only when strictly closer than enableDistance and deactivates them otherwise.
 */
using System.Runtime.CompilerServices;
using TalneRex;
using TalneRex.Input;
using UnityEngine;

public class EnableBasedOnDistanceToPlayer : MonoBehaviour
{
    public GameObject[] gameObjects;
    public float enableDistance;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DoEnable()
    {
        var dis = Vector3.Distance(transform.position, Player.Instance.transform.position);
        foreach (var obj in gameObjects)
        {
            obj.SetActive(dis < enableDistance);
        }
    }
}
