/*
 * SetActive activates and SetInActive deactivates every GameObject in go. An empty array does
 * nothing, and a missing entry throws when it is reached.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
public class GameObjectSetActive : MonoBehaviour
{
    public GameObject[] go;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetActive()
    {
        for (int i = 0; i < go.Length; i++)
        {
            go[i].SetActive(true);

        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetInActive()
    {
        for (int i = 0; i < go.Length; i++)
        {
            go[i].SetActive(false);
        }
    }

}
