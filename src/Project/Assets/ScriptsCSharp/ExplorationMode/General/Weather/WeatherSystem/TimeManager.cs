using UnityEngine;

// The game's running clock: the weather keeps its countdown in the save relative to it.
public class TimeManager : MonoBehaviour
{
    public static TimeManager Inst;

    public float timer;

    void Awake()
    {
        Inst = this;
    }

    void Update()
    {
        timer += Time.deltaTime;
    }
}
