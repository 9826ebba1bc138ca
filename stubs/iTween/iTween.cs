// Stand-in for iTween: the tween components on an object, which Stop removes.
using UnityEngine;

public class iTween : MonoBehaviour
{
    public static void Stop(GameObject target) { foreach (var t in target.GetComponents<iTween>()) Destroy(t); }
}
