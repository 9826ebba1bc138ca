using UnityEngine;

// The view of the player shown in the UI: what is worn there stands at its center.
public class View : MonoBehaviour
{
    public Transform center;

    public static View self => SingletonManager.Get<View>();
}
