/*
 * In Awake, keeps its GameObject alive across scene loads instead of letting it be destroyed.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DontDestroy : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
